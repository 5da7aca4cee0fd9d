// Part of the engine stand-in (see Program.cs): the service that each connected client talks to.
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace BrilarenQLEngine
{
    internal sealed class EngineService : IThirdPartyService
    {
        private static bool visible = true;
        private static uint volume = 100;

        /// <summary>
        /// Every call makes its caller a client that is told what plays.
        /// </summary>
        private static IThirdPartyServiceCallback Register()
        {
            var client = OperationContext.Current.GetCallbackChannel<IThirdPartyServiceCallback>();
            Player.AddClient(client);
            return client;
        }

        public bool SynchronizeData()
        {
            Player.SendData(Register());
            return true;
        }

        public bool PlayMedia(long MediaId, int mediaType, int nbLoop, bool mediaCut)
        {
            Register();
            return Player.PlayMediaList(new[] { MediaId }, new[] { mediaType }, nbLoop, mediaCut);
        }

        public bool PlayMediaList(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut)
        {
            Register();
            return Player.PlayMediaList(MediaIdList, mediaTypeList, nbLoop, mediaCut);
        }

        public bool PlayPlaylist(long PlaylistId, int nbLoop, bool mediaCut)
        {
            Register();
            return Player.PlayPlaylist(PlaylistId, nbLoop, mediaCut);
        }

        public bool PlayWebUrl(string url, long duration, int nbLoop, bool mediaCut)
        {
            Register();
            return Player.PlayUrl("web page", url, duration, nbLoop, mediaCut);
        }

        public bool PlayStreamingUrl(string url, long duration, int nbLoop, bool mediaCut)
        {
            Register();
            return Player.PlayUrl("stream", url, duration, nbLoop, mediaCut);
        }

        public bool Release()
        {
            Register();
            return Player.Release();
        }

        public void CloseEngine()
        {
            Player.Release();
            Console.WriteLine("Engine closing");
            Program.Closing.Set();
        }

        public void HideEngine()
        {
            Register();
            visible = false;
            Console.WriteLine("Engine window hidden");
        }

        public void ShowEngine()
        {
            Register();
            visible = true;
            Console.WriteLine("Engine window shown");
        }

        public long GetTimeToEndOfMedia()
        {
            Register();
            return Player.GetTimeToEndOfMedia();
        }

        public void SetVolume(uint volume)
        {
            Register();
            EngineService.volume = volume;
            Console.WriteLine("Volume set to " + volume + (visible ? "" : " (window hidden)"));
        }

        public Task<bool> SynchronizeDataAsync() => Task.FromResult(SynchronizeData());
        public Task<bool> PlayMediaAsync(long MediaId, int mediaType, int nbLoop, bool mediaCut) => Task.FromResult(PlayMedia(MediaId, mediaType, nbLoop, mediaCut));
        public Task<bool> PlayMediaListAsync(long[] MediaIdList, int[] mediaTypeList, int nbLoop, bool mediaCut) => Task.FromResult(PlayMediaList(MediaIdList, mediaTypeList, nbLoop, mediaCut));
        public Task<bool> PlayPlaylistAsync(long PlaylistId, int nbLoop, bool mediaCut) => Task.FromResult(PlayPlaylist(PlaylistId, nbLoop, mediaCut));
        public Task<bool> PlayWebUrlAsync(string url, long duration, int nbLoop, bool mediaCut) => Task.FromResult(PlayWebUrl(url, duration, nbLoop, mediaCut));
        public Task<bool> PlayStreamingUrlAsync(string url, long duration, int nbLoop, bool mediaCut) => Task.FromResult(PlayStreamingUrl(url, duration, nbLoop, mediaCut));
        public Task<bool> ReleaseAsync() => Task.FromResult(Release());
        public Task CloseEngineAsync() { CloseEngine(); return Task.CompletedTask; }
        public Task HideEngineAsync() { HideEngine(); return Task.CompletedTask; }
        public Task ShowEngineAsync() { ShowEngine(); return Task.CompletedTask; }
        public Task<long> GetTimeToEndOfMediaAsync() => Task.FromResult(GetTimeToEndOfMedia());
        public Task SetVolumeAsync(uint volume) { SetVolume(volume); return Task.CompletedTask; }
    }
}
