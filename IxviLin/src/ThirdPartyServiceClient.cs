using System;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IThirdPartyService", CallbackContract=typeof(IThirdPartyServiceCallback))]
public interface IThirdPartyService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/SynchronizeData", ReplyAction="http://tempuri.org/IThirdPartyService/SynchronizeDataResponse")]
    bool SynchronizeData();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/SynchronizeData", ReplyAction="http://tempuri.org/IThirdPartyService/SynchronizeDataResponse")]
    System.Threading.Tasks.Task<bool> SynchronizeDataAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayMedia", ReplyAction="http://tempuri.org/IThirdPartyService/PlayMediaResponse")]
    bool PlayMedia(long MediaId, int mediaType, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayMedia", ReplyAction="http://tempuri.org/IThirdPartyService/PlayMediaResponse")]
    System.Threading.Tasks.Task<bool> PlayMediaAsync(long MediaId, int mediaType, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayMediaList", ReplyAction="http://tempuri.org/IThirdPartyService/PlayMediaListResponse")]
    bool PlayMediaList(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayMediaList", ReplyAction="http://tempuri.org/IThirdPartyService/PlayMediaListResponse")]
    System.Threading.Tasks.Task<bool> PlayMediaListAsync(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayPlaylist", ReplyAction="http://tempuri.org/IThirdPartyService/PlayPlaylistResponse")]
    bool PlayPlaylist(long PlaylistId, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayPlaylist", ReplyAction="http://tempuri.org/IThirdPartyService/PlayPlaylistResponse")]
    System.Threading.Tasks.Task<bool> PlayPlaylistAsync(long PlaylistId, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayWebUrl", ReplyAction="http://tempuri.org/IThirdPartyService/PlayWebUrlResponse")]
    bool PlayWebUrl(string url, long duration, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayWebUrl", ReplyAction="http://tempuri.org/IThirdPartyService/PlayWebUrlResponse")]
    System.Threading.Tasks.Task<bool> PlayWebUrlAsync(string url, long duration, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayStreamingUrl", ReplyAction="http://tempuri.org/IThirdPartyService/PlayStreamingUrlResponse")]
    bool PlayStreamingUrl(string url, long duration, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/PlayStreamingUrl", ReplyAction="http://tempuri.org/IThirdPartyService/PlayStreamingUrlResponse")]
    System.Threading.Tasks.Task<bool> PlayStreamingUrlAsync(string url, long duration, int nbLoop, bool mediaCut);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/Release", ReplyAction="http://tempuri.org/IThirdPartyService/ReleaseResponse")]
    bool Release();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/Release", ReplyAction="http://tempuri.org/IThirdPartyService/ReleaseResponse")]
    System.Threading.Tasks.Task<bool> ReleaseAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/CloseEngine", ReplyAction="http://tempuri.org/IThirdPartyService/CloseEngineResponse")]
    void CloseEngine();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/CloseEngine", ReplyAction="http://tempuri.org/IThirdPartyService/CloseEngineResponse")]
    System.Threading.Tasks.Task CloseEngineAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/HideEngine", ReplyAction="http://tempuri.org/IThirdPartyService/HideEngineResponse")]
    void HideEngine();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/HideEngine", ReplyAction="http://tempuri.org/IThirdPartyService/HideEngineResponse")]
    System.Threading.Tasks.Task HideEngineAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/ShowEngine", ReplyAction="http://tempuri.org/IThirdPartyService/ShowEngineResponse")]
    void ShowEngine();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/ShowEngine", ReplyAction="http://tempuri.org/IThirdPartyService/ShowEngineResponse")]
    System.Threading.Tasks.Task ShowEngineAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/GetTimeToEndOfMedia", ReplyAction="http://tempuri.org/IThirdPartyService/GetTimeToEndOfMediaResponse")]
    long GetTimeToEndOfMedia();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/GetTimeToEndOfMedia", ReplyAction="http://tempuri.org/IThirdPartyService/GetTimeToEndOfMediaResponse")]
    System.Threading.Tasks.Task<long> GetTimeToEndOfMediaAsync();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/SetVolume", ReplyAction="http://tempuri.org/IThirdPartyService/SetVolumeResponse")]
    void SetVolume(uint volume);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IThirdPartyService/SetVolume", ReplyAction="http://tempuri.org/IThirdPartyService/SetVolumeResponse")]
    System.Threading.Tasks.Task SetVolumeAsync(uint volume);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public interface IThirdPartyServiceCallback {
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IThirdPartyService/SendDataToThirdPart")]
    void SendDataToThirdPart(long[] MediaIdList, string[] MediaNameList, int[] mediaTypeList, long[] MediaDurationList, bool[] mediaIsTriggerList, long[] PlaylistIdList, string[] PlaylistNameList, long[] PlaylistDurationList);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IThirdPartyService/SetCurrentPlayingMedia")]
    void SetCurrentPlayingMedia(long MediaId, string MediaName, int mediaType, long MediaDuration, bool mediaIsTrigger, bool IsTriggeredContent);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class ThirdPartyServiceClient : System.ServiceModel.DuplexClientBase<IThirdPartyService>, IThirdPartyService {
    
    public ThirdPartyServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
            base(callbackInstance) {
    }
    
    public ThirdPartyServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
            base(callbackInstance, endpointConfigurationName) {
    }
    
    public ThirdPartyServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
            base(callbackInstance, endpointConfigurationName, remoteAddress) {
    }
    
    public ThirdPartyServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(callbackInstance, endpointConfigurationName, remoteAddress) {
    }
    
    public ThirdPartyServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(callbackInstance, binding, remoteAddress) {
    }
    
    public bool SynchronizeData() {
        return base.Channel.SynchronizeData();
    }
    
    public System.Threading.Tasks.Task<bool> SynchronizeDataAsync() {
        return base.Channel.SynchronizeDataAsync();
    }
    
    public bool PlayMedia(long MediaId, int mediaType, int nbLoop, bool mediaCut) {
        return base.Channel.PlayMedia(MediaId, mediaType, nbLoop, mediaCut);
    }
    
    public System.Threading.Tasks.Task<bool> PlayMediaAsync(long MediaId, int mediaType, int nbLoop, bool mediaCut) {
        return base.Channel.PlayMediaAsync(MediaId, mediaType, nbLoop, mediaCut);
    }
    
    public bool PlayMediaList(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut) {
        return base.Channel.PlayMediaList(MediaIdList, mediaTypeList, nbLoop, mediaCut);
    }
    
    public System.Threading.Tasks.Task<bool> PlayMediaListAsync(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut) {
        return base.Channel.PlayMediaListAsync(MediaIdList, mediaTypeList, nbLoop, mediaCut);
    }
    
    public bool PlayPlaylist(long PlaylistId, int nbLoop, bool mediaCut) {
        return base.Channel.PlayPlaylist(PlaylistId, nbLoop, mediaCut);
    }
    
    public System.Threading.Tasks.Task<bool> PlayPlaylistAsync(long PlaylistId, int nbLoop, bool mediaCut) {
        return base.Channel.PlayPlaylistAsync(PlaylistId, nbLoop, mediaCut);
    }
    
    public bool PlayWebUrl(string url, long duration, int nbLoop, bool mediaCut) {
        return base.Channel.PlayWebUrl(url, duration, nbLoop, mediaCut);
    }
    
    public System.Threading.Tasks.Task<bool> PlayWebUrlAsync(string url, long duration, int nbLoop, bool mediaCut) {
        return base.Channel.PlayWebUrlAsync(url, duration, nbLoop, mediaCut);
    }
    
    public bool PlayStreamingUrl(string url, long duration, int nbLoop, bool mediaCut) {
        return base.Channel.PlayStreamingUrl(url, duration, nbLoop, mediaCut);
    }
    
    public System.Threading.Tasks.Task<bool> PlayStreamingUrlAsync(string url, long duration, int nbLoop, bool mediaCut) {
        return base.Channel.PlayStreamingUrlAsync(url, duration, nbLoop, mediaCut);
    }
    
    public bool Release() {
        return base.Channel.Release();
    }
    
    public System.Threading.Tasks.Task<bool> ReleaseAsync() {
        return base.Channel.ReleaseAsync();
    }
    
    public void CloseEngine() {
        base.Channel.CloseEngine();
    }
    
    public System.Threading.Tasks.Task CloseEngineAsync() {
        return base.Channel.CloseEngineAsync();
    }
    
    public void HideEngine() {
        base.Channel.HideEngine();
    }
    
    public System.Threading.Tasks.Task HideEngineAsync() {
        return base.Channel.HideEngineAsync();
    }
    
    public void ShowEngine() {
        base.Channel.ShowEngine();
    }
    
    public System.Threading.Tasks.Task ShowEngineAsync() {
        return base.Channel.ShowEngineAsync();
    }
    
    public long GetTimeToEndOfMedia() {
        return base.Channel.GetTimeToEndOfMedia();
    }
    
    public System.Threading.Tasks.Task<long> GetTimeToEndOfMediaAsync() {
        return base.Channel.GetTimeToEndOfMediaAsync();
    }
    
    public void SetVolume(uint volume) {
        base.Channel.SetVolume(volume);
    }
    
    public System.Threading.Tasks.Task SetVolumeAsync(uint volume) {
        return base.Channel.SetVolumeAsync(volume);
    }
}
