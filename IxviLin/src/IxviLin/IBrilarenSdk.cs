/*
 * Declares a COM-exposed contract for a media playback engine: commands to initialize, synchronize
 * data, control the engine window and play media, lists, playlists or URLs; a callback interface
 * for data-ready and new-element notifications; and an enum of media kinds.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace IxviLin
{
    [ComVisible(true)]
    [GuidAttribute("912CD896-3355-4EE8-B683-E98A5929D668")]
    public interface IBrilarenSdk
    {
        void Init();
        bool SynchronizeData();
        void CloseCommunication();
        bool PlayMedia(DataElement media, int nbLoop, bool bMediaCut);
        bool PlayMediaList(DataElement[] mediaList, int nbLoop, bool bMediaCut);
        bool PlayPlaylist(DataElement playlist, int nbLoop, bool bMediaCut);
        bool PlayWebUrl(string url, long duration, int nbLoop, bool bMediaCut);
        bool PlayStreamingUrl(string url, long duration, int nbLoop, bool bMediaCut);
        bool ReleasePlayback();
        void CloseEngine();
        void StartEngine();
        void HideEngine();
        void ShowEngine();
        long GetTimeToEndOfMedia();
        void addEventListener(ref IBrilarenSdkEvents i);
        /// <summary>
        /// Matching entries come back through the ref array, separately from the bool result.
        /// </summary>
        bool GetMediaLog(long id, string mediaName, DateTime date, DateTime start, DateTime end, bool checkForTriggered, ref DataElementEx[] mediaList);
    }


    [ComVisible(true)]
    [GuidAttribute("706DB7AE-9B36-4B68-861D-9ABCFC45DD9C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBrilarenSdkEvents
    {
        
        void DataIsReady(object sender, EventArgs args);
        void NewPlayingElement(object sender, NewPlayingElementEventArgs args);
        
    }

    public enum MediaType
    {
        /// <summary>
        /// Explicit values keep the numeric codes stable for COM callers.
        /// </summary>
        media=0,
        template=1,   
        playlist=2
    }


}
