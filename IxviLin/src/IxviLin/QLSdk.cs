namespace IxviLin
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Diagnostics;
    using System.Threading;
    using Microsoft.Win32;


    //------------------------------------------------------
    // Add needed class for references
    //------------------------------------------------------

    #region
    public class NewPlayingElementEventArgs : EventArgs
    {
        /// <summary>
        /// True when the element started as triggered content rather than from the normal schedule.
        /// </summary>
        public Boolean m_IsTriggeredContent;

        public NewPlayingElementEventArgs(Boolean IsTriggeredContent)
        {
            this.m_IsTriggeredContent = IsTriggeredContent;
        }
    }



    /// <summary>
    /// This class holds one media, template or playlist entry as reported by the player. It is
    /// compared by name so the lists can be sorted for display.
    /// </summary>
    public class DataElement : IComparable
    {
        public string name { get; set; }
        public long id { get; set; }
        public MediaType mediaType { get; set; }
        public long duration { get; set; }
        public Boolean isTrigger { get; set; }

        public DataElement(string _name, long _id, MediaType _mediaType, long _duration, Boolean _isTrigger)
        {
            name = _name;
            id = _id;
            mediaType = _mediaType;
            duration = _duration;
            isTrigger = _isTrigger;
        }

        /// <summary>
        /// The entry named "Default Media" with id -2 always sorts first. All other entries sort by
        /// name with the current culture's string comparison. A null name on a non-default entry
        /// throws during Sort.
        /// </summary>
        public int CompareTo(object o)
        {
            DataElement a = (DataElement)o;
            // Both the name and the id must match. An item named "Default Media" with another id
            // sorts alphabetically.
            if ((name == "Default Media") && (id == -2))
            {
                return (-1);
            }
            if ((a.name == "Default Media") && (a.id == -2))
            {
                return (1);
            }
            return this.name.CompareTo(a.name);
        }        
    }

    /// <summary>
    /// This class holds one playback-log line that passed the filters of GetMediaLog. Date, start
    /// and end are kept as the raw log text.
    /// </summary>
    public class DataElementEx
    {
        public string date { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string name { get; set; }
        public Boolean IsTriggeredContent { get; set; }
        public long id { get; set; }

        /// <summary>
        /// Define an element
        /// </summary>
        public DataElementEx(string _date, string _start, string _end, string _name, Boolean _IsTriggeredContent, long _id)
        {
            date = _date;
            start = _start;
            end = _end;
            name = _name;
            IsTriggeredContent = _IsTriggeredContent;
            id = _id;
        }
    }
    #endregion

    //------------------------------------------------------
    // Implement the QL SDK
    //------------------------------------------------------
    #region
    [Guid("F62188BF-7D33-4447-92AC-CA046CD96392")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BrilarenSdk : IBrilarenSdk
    {
        // Service client class
        private ThirdPartyServiceClient thirdPartyServiceClient;
        // Implementation of the service callback
        private ThirdPartyServiceCallback serviceCallback;

        // Background thread which is responsible to try to estabilsh the connection with the player
        private Thread ServiceClientConnectionThread;
        /// <summary>
        /// This flag is set by Init after the thread starts and cleared by the thread itself on
        /// exit. CloseCommunication polls it to know when the loop has ended.
        /// </summary>
        private bool ServiceClientConnectionThreadIsRunning = false;

        /// <summary>
        /// List of medias comind from the player
        /// </summary>
        public List<DataElement> MediaList { get; private set; }

        /// <summary>
        /// List of playlists comind from the player
        /// </summary>
        public List<DataElement> PlaylistList { get; private set; }

        /// <summary>
        /// Event raised when the SDK get the list of medias and playlists from Brilaren Qlayout Player
        /// </summary>
        public event EventHandler<EventArgs> DataIsReady;

        /// <summary>
        /// Current playing element comming from the player
        /// </summary>
        public DataElement CurrentPlayingElement { get; private set; }

        /// <summary>
        /// Event raised when the player actually play a new element
        /// </summary>
        public event EventHandler<NewPlayingElementEventArgs> NewPlayingElement;

        /// <summary>
        /// This is the stop request for the connection loop. It is cleared by CloseCommunication
        /// and set again by Init before a new thread starts.
        /// </summary>
        private Boolean bRun = true;

        /// <summary>
        /// The player install folder, read from the registry in Init. The playback logs are looked
        /// up in this folder.
        /// </summary>
        private string sAppPath = "";


        /// <summary>
        /// Contructor
        /// </summary>
        public BrilarenSdk()
        {
        	//Initialize lists
        	MediaList = new List<DataElement>();
	        PlaylistList = new List<DataElement>();
        }

        /// <summary>
        /// Both SDK events are forwarded to the COM client's sink, so COM callers receive them
        /// without using .NET event syntax.
        /// </summary>
        public void addEventListener(ref IBrilarenSdkEvents i)
        {
            this.DataIsReady += i.DataIsReady;
            this.NewPlayingElement += i.NewPlayingElement;

        }

        /// <summary>
        /// This function is called to initialize the interface.
        /// It starts the communication between the dll and the application
        /// </summary>
        public void Init()
        {

            //Stop any thread or connection
            this.CloseCommunication();

            // An old loop that is still sleeping or connecting past CloseCommunication's wait is
            // waited for, so that a new one is started below.
            Thread oldThread = this.ServiceClientConnectionThread;
            if (oldThread != null && oldThread != Thread.CurrentThread)
            {
                oldThread.Join();
            }

            // Start background thread to create service client connection
            if (this.ServiceClientConnectionThread == null)
            {
                // This must be set before Start, because CloseCommunication just cleared it and
                // the new loop would otherwise exit at once.
                bRun = true;
                this.ServiceClientConnectionThread = new Thread(new ThreadStart(ServiceClientConnectionFunction));
                this.ServiceClientConnectionThread.IsBackground = true;
                this.ServiceClientConnectionThread.Start();

                // The flag is set after Start, so a thread that ends very quickly could clear it
                // before this line sets it back to true.
                this.ServiceClientConnectionThreadIsRunning = true;
            }

            RegistryKey rKey = null;
            try
            {
                // The 32-bit registry view is read explicitly, so the same key is found from both
                // 32-bit and 64-bit host processes.
                rKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Brilaren\Brilaren QL Player", false);
            }
            catch (Exception)
            { }

            if (rKey != null)
            {
                Object obj = rKey.GetValue("InstDir");
                // Only a string value is accepted. Any other registry type leaves sAppPath
                // unchanged.
                if (obj != null && obj.GetType() == typeof(String))
                {
                    sAppPath = (String)obj;
                }
                rKey.Close();
            }
        }

        /// <summary>
        /// This function is called to microsoft WCF communication.
        /// Call this function when you close your application
        /// </summary>
        public void CloseCommunication()
        {
            // Clearing bRun ends the loop at its next check, which can be up to 2 seconds away
            // while the thread sleeps.
            this.bRun = false;
            // The wait is capped at 25 polls of 100 ms, which is 2.5 seconds. Init then waits for
            // an old thread that has not yet cleared ServiceClientConnectionThread.
            int i = 0;

            // Waiting for background thread end
            while (this.ServiceClientConnectionThreadIsRunning && i++ < 25) // 2.5 second max before returning
            {
                Thread.Sleep(100);
            }

            // Stop communication
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State != CommunicationState.Closed)
            {
                try
                {
                    // The client is closed after the loop is asked to stop, so the loop does not
                    // reopen it right away.
                    this.thirdPartyServiceClient.Close();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// The finalizer can block its thread for up to 2.5 seconds while waiting for the loop.
        /// </summary>
        ~BrilarenSdk()
        {
            this.CloseCommunication();
        }

        /// <summary>
        /// This background thread serivces, tries to create connection between
        /// the service client and the service
        /// </summary>
        private void ServiceClientConnectionFunction()
        {
            // This short delay gives Init time to finish reading the registry before the first
            // connection attempt.
            Thread.Sleep(500);
            while (this.bRun)
            {
                // This runs every 2 seconds. StartClientConnection does nothing while the client
                // is Opened or Opening, so the loop acts only as a reconnect watchdog.
                this.StartClientConnection();
                try
                {
                    Thread.Sleep(2000);
                }
                catch (Exception)
                {
                    this.bRun = false;
                }
            }
            this.ServiceClientConnectionThreadIsRunning = false;
            // Clearing the reference lets a later Init start a new thread.
            this.ServiceClientConnectionThread = null;
        }

        /// <summary>
        /// This function try to create a connection between the
        /// service client and the service.
        /// </summary>
        private void StartClientConnection()
        {
            // Create callback
            if (this.serviceCallback == null)
            {
                // One callback instance is kept for the life of the SDK and reused by every new
                // client.
                this.serviceCallback = new ThirdPartyServiceCallback(this);
            }

            // Create service client if needed
            if (this.thirdPartyServiceClient == null ||
                (this.thirdPartyServiceClient.State != CommunicationState.Opened &&
                 this.thirdPartyServiceClient.State != CommunicationState.Opening))
            {
                // Try to close 
                if (this.thirdPartyServiceClient != null)
                {
                    // A faulted client can throw from Close. The exception is ignored so that a
                    // new client can still be built.
                    try
                    {
                        this.thirdPartyServiceClient.Close();
                    }
                    catch(Exception)
                    { }
                }

                // Create new connection
                try
                {
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // Transport security is turned off and the binding uses the local named pipe
                    // only. The player side must use the same setting for the channel to open.
                    binding.Security.Mode = NetNamedPipeSecurityMode.None;

                    InstanceContext instanceContext = new InstanceContext(this.serviceCallback);
                    EndpointAddress endPoint = new EndpointAddress("net.pipe://localhost/thirdpartyservice");
                    this.thirdPartyServiceClient = new ThirdPartyServiceClient(instanceContext, binding, endPoint);

                    // Open service client communication
                    this.thirdPartyServiceClient.Open();
                    int i = 0;
                    // The wait is capped at 20 polls of 100 ms, which is 2 seconds.
                    while (this.thirdPartyServiceClient.State != CommunicationState.Opened
                        && i++ < 20) // 2 seconds maximum
                    {
                        Thread.Sleep(100);
                    }

                    // Connection succeeded
                    if (this.thirdPartyServiceClient.State == CommunicationState.Opened)
                    {
                        // The player answers through SendDataToThirdPart, which calls SetData and
                        // raises DataIsReady.
                        this.thirdPartyServiceClient.SynchronizeData();
                    }
                }
                catch(Exception)
                { 
                    //Clean List in a case where an error occurs
                    if(this.MediaList.Count != 0 || this.PlaylistList.Count != 0)
                    {
                        // A failed connection empties both lists through SetData, which also
                        // raises DataIsReady, so clients see that the data is gone. The lists are
                        // cleared only when they are not already empty.
                        this.SetData(null, null, null, null,null,  null, null, null);
                    }
                }
            }
        }


        //------------------------------------------------------
        // Internal API called by ThirdPartyServiceCallback
        //------------------------------------------------------
        #region 
        /// <summary>
        /// This function is an internal function which is used to set the medias and playlists list.
        /// It is called by the ThirdPartyServiceCallback implementation.
        /// </summary>
        internal void SetData(Int64[] mediaIdList, string[] mediaNameList, Int32[] mediaTypeList, Int64[] mediaDurationList, Boolean[] mediaIsTriggerList, Int64[] playlistIdList, String[] playlistNameList, Int64[] playlistDurationList)
        {
            // Initialize media list. The new lists are filled aside and then replace the old ones
            // whole, so a caller thread iterating the old lists is not disturbed.
            List<DataElement> mediaList = new List<DataElement>();
            // The media arrays are matched only on the id and name lengths. The type, duration and
            // trigger arrays are indexed as if they had the same length. Mismatched id and name
            // arrays leave MediaList empty.
            if (mediaIdList != null &&
                mediaNameList != null &&
                mediaIdList.Length == mediaNameList.Length)
            {
                for (int i = 0; i < mediaIdList.Length; i++)
                {
                    mediaList.Add(new DataElement(mediaNameList[i], mediaIdList[i], (MediaType)mediaTypeList[i],mediaDurationList[i],mediaIsTriggerList[i] ));
                }
                // Sorting puts the default media entry first; see DataElement.CompareTo.
                mediaList.Sort();
            }

            // Initialize playlist list
            List<DataElement> playlistList = new List<DataElement>();
            if (playlistIdList != null &&
                playlistNameList != null &&
                playlistIdList.Length == playlistNameList.Length)
            {
                for (int i = 0; i < playlistIdList.Length; i++)
                {
                    // Every playlist entry gets the playlist type and isTrigger set to false,
                    // whatever the player sent.
                    playlistList.Add(new DataElement(playlistNameList[i], playlistIdList[i], MediaType.playlist, playlistDurationList[i],false));
                }
                playlistList.Sort();
            }
            this.MediaList = mediaList;
            this.PlaylistList = playlistList;

           // Data are ready
            if (this.DataIsReady != null)
            {
                // The event is raised with null sender and null arguments. Handlers should read
                // MediaList and PlaylistList directly.
                this.DataIsReady(null, null);
            }
        }

        /// <summary>
        /// Internal function.
        /// It is called by the ThirdPartyServiceCallback.
        /// This method is raised when an element start to be played. 
        /// </summary>
        /// <remarks>
        /// Only Brilaren elements are notified in this function.
        /// </remarks>
        internal void SetCurrentPlayingElement(Int64 MediaId, String MediaName, Int32 mediaType, Int64 MediaDuration, Boolean mediaIsTrigger, Boolean mediaIsTriggered)
        {
            // Set the current element
            this.CurrentPlayingElement = new DataElement(MediaName, MediaId, (MediaType)mediaType, MediaDuration, mediaIsTrigger);

            // Rise event new element is now played
            if (this.NewPlayingElement != null)
            {
                // The sender is the new DataElement, not the SDK.
                this.NewPlayingElement(this.CurrentPlayingElement,new NewPlayingElementEventArgs(mediaIsTriggered));
            }
        }
        #endregion


        //------------------------------------------------------
        // Public API
        //------------------------------------------------------
        #region

        /// <summary>
        /// This function is called to synchronize data with the player.
        /// For example, if the SDK is connected for each service client connection to the player.
        /// This function can be called to update media and playlist list between the player and the service client.
        /// </summary>
        /// <returns> True when the communication is opened. </returns>
        public Boolean SynchronizeData()
        {
            // This returns false when there is no open channel. The lists arrive later through the
            // callback, not through this return value.
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.SynchronizeData();
                }
                catch (Exception)
                { }
            }
            return false;
        }


        /// <summary>
        /// This function is called to play a specific media or template 
        /// 
        /// Media can be played for infinite loop.
        /// - "nbLoop" parameter must be -1 if you want infinite playback.
        ///
        /// Time limitation of a media can be forced to be played or the real time of a media can be used at playback
        /// - "bMediaCut" is True if you want to force the time limitation for playback
        /// - "bMediaCut" is False if you want to playback the real time of the media
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="media">Media to play. Get it from MediaList.</param>
        /// <param name="nbLoop">Number of loop to play. 0 is for infinite loop.</param>
        /// <param name="mediaCut">True if we play for the media configured time.</param>
        public Boolean PlayMedia(DataElement media, int nbLoop, Boolean bMediaCut = true)
        {
            // Check parameter
            if (media == null || (media.mediaType != MediaType.media && media.mediaType != MediaType.template))
                return false;

            // Send media to player
            Boolean bFound = false;
            // The media must be present in the last synchronized list with the same id and type. A
            // stale element is rejected without contacting the player.
            foreach (DataElement el in this.MediaList)
            {
                if (media.id == el.id && media.mediaType == el.mediaType)
                {
                    bFound = true;
                    break;
                }
            }

            if (bFound && this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.PlayMedia(media.id, (int)media.mediaType,nbLoop,bMediaCut);
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to play a list of medias or templates
        /// 
        /// Playback can be played for infinite loop.
        /// - "nbLoop" parameter must be -1 if you want infinite playback.
        ///
        /// Time limitation of a media can be forced to be played or the real time of a media can be used at playback
        /// - "bMediaCut" is True if you want to force the time limitation for playback
        /// - "bMediaCut" is False if you want to playback the real time of the media
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="mediaList">Media list to play. Get elements from MediaList.</param>
        /// <param name="nbLoop">Number of loop to play. 0 is for infinite loop.</param>
        /// <param name="mediaCut">True if we play for the media configured time.</param>
        public Boolean PlayMediaList(DataElement[] mediaList, int nbLoop, Boolean bMediaCut = true)
        {
            // Check parameter
            if (mediaList == null)
                return false;

            // Check all items to be played
            Boolean bFound = false;
            // Every element must be a media or template found in MediaList. One null or
            // wrong-typed element makes the call return false, and an empty array also returns
            // false.
            foreach (DataElement el in mediaList)
            {
                if (el == null || (el.mediaType != MediaType.media && el.mediaType != MediaType.template))
                    return false;

                bFound = false;
                foreach (DataElement el2 in this.MediaList)
                {
                    if (el.id == el2.id && el.mediaType == el2.mediaType)
                    {
                        bFound = true;
                        break;
                    }
                }
                // The first unknown element stops the scan with bFound false, so nothing is sent.
                if (!bFound)
                    break;
            }

            // Send list of medias to player
            if (bFound && this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    List<Int64> lIds = new List<Int64>();
                    List<Int32> lTypes = new List<Int32>();
                    foreach(DataElement de in mediaList)
                    {
                        lIds.Add(de.id);
                        lTypes.Add((Int32)(de.mediaType));
                    }

                    // The ids and types are sent as parallel arrays in the caller's order.
                    return this.thirdPartyServiceClient.PlayMediaList(lIds.ToArray(), lTypes.ToArray(), nbLoop, bMediaCut);
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to play a specific playlist
        /// 
        /// Playback can be played for infinite loop.
        /// - "nbLoop" parameter must be -1 if you want infinite playback.
        ///
        /// Time limitation of a media can be forced to be played or the real time of a media can be used at playback
        /// - "bMediaCut" is True if you want to force the time limitation for playback
        /// - "bMediaCut" is False if you want to playback the real time of the media
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="playlist">Playlist to play. Get it from PlaylistList.</param>
        /// <param name="nbLoop">Number of loop to play. 0 is for infinite loop.</param>
        /// <param name="mediaCut">True if we play for the media configured time.</param>
        public Boolean PlayPlaylist(DataElement playlist, int nbLoop, Boolean bMediaCut = true)
        {
            // Check parameter
            if (playlist == null || playlist.mediaType != MediaType.playlist)
                return false;

            // Send playlist to player
            Boolean bFound = false;
            foreach (DataElement el in this.PlaylistList)
            {
                // Playlists are matched by id only, because every entry in PlaylistList has the
                // playlist type.
                if (playlist.id == el.id)
                {
                    bFound = true;
                    break;
                }
            }

            if (bFound && this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.PlayPlaylist(playlist.id, nbLoop, bMediaCut);
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to play a webpage as a default media.
        /// 
        /// Playback can be played for infinite loop.
        /// - "nbLoop" parameter must be -1 if you want infinite playback.
        /// 
        /// Time limitation of a media can be forced to be played or the real time of a media can be used at playback
        /// - "bMediaCut" is True if you want to force the time limitation for playback
        /// - "bMediaCut" is False if you want to playback the real time of the media
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="url">Url string</param>
        /// <param name="duration">Playback duration in milliseconds</param>
        /// <param name="nbLoop">Number of loop to play. 0 is for infinite loop.</param>
        /// <param name="mediaCut">True if we play for the media configured time</param>
        public Boolean PlayWebUrl(String url, long duration, int nbLoop, Boolean bMediaCut = true)
        {
            // Send web url to player
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    // No local check is made on the url or duration; the player alone decides
                    // whether to accept them.
                    return this.thirdPartyServiceClient.PlayWebUrl(url, duration, nbLoop, bMediaCut);
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to play a streaming url as a default media.
        /// 
        /// Playback can be played for infinite loop.
        /// - "nbLoop" parameter must be -1 if you want infinite playback.
        /// 
        /// Time limitation of a media can be forced to be played or the real time of a media can be used at playback
        /// - "bMediaCut" is True if you want to force the time limitation for playback
        /// - "bMediaCut" is False if you want to playback the real time of the media
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="url">Url string</param>
        /// <param name="duration">Playback duration in milliseconds</param>
        /// <param name="nbLoop">Number of loop to play. 0 is for infinite loop.</param>
        /// <param name="mediaCut">True if we play for the media configured time</param>
        public Boolean PlayStreamingUrl(String url, long duration, int nbLoop, Boolean bMediaCut = true)
        {
            // Send url to player
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.PlayStreamingUrl(url, duration, nbLoop, bMediaCut);
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to release a playback
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public Boolean ReleasePlayback()
        {
            // release playback
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.Release();
                }
                catch (Exception)
                { }
            }
            return false;
        }

        /// <summary>
        /// This function is called to close BrilarenEngine.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public void CloseEngine()
        {
            // Close engine
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    this.thirdPartyServiceClient.CloseEngine();
                }
                catch (Exception)
                { }
            }

        }

        /// <summary>
        /// This function is called to start BrilarenEngine.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public void StartEngine()
        {
            string EnginePath = "";

            // Get registry key for installation path for the connection between SDK and player
            RegistryKey rKey = null;
            try
            {
                // This reads the registry view of the calling process, whereas Init requests the
                // 32-bit view explicitly.
                rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Brilaren\Brilaren QL Player", false);

                if (rKey != null)
                {
                    Object obj = rKey.GetValue("InstDir");
                    if (obj != null && obj.GetType() == typeof(String))
                    {
                        EnginePath = (String)obj;
                    }
                    rKey.Close();
                }
            }
            catch (Exception)
            { }
            // A missing key or non-string value means the engine is not started, with no error
            // reported.
            if (String.IsNullOrEmpty(EnginePath))
                return;

            // Prepare process to launch BrilarenEngine process
            EnginePath += "\\BrilarenQLEngine.exe";
            
            Process Handle = new Process();
            Handle.StartInfo.FileName = EnginePath;

            // Start the process.
            try
            {
                // A launch failure, such as a missing executable, is ignored, and the method does
                // not wait for the engine to start.
                Handle.Start();
            }
            catch (Exception)
            { }
            // Disposing releases the process handle only; the engine keeps running.
            Handle.Dispose();
        }

        /// <summary>
        /// This function is called to hide BrilarenEngine window.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public void HideEngine()
        {
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    this.thirdPartyServiceClient.HideEngine();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// This function is called to show BrilarenEngine window.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public void ShowEngine()
        {
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    this.thirdPartyServiceClient.ShowEngine();
                }
                catch (Exception)
                { }
            }
        }


        /// <summary>
        /// This function is called to get remaining time of current playing media in milli seconds.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        public long GetTimeToEndOfMedia()
        {
            // Get time of the media
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    return this.thirdPartyServiceClient.GetTimeToEndOfMedia();
                }
                catch (Exception)
                { }
            }
            // A return of 0 also means "not connected" or "call failed", which cannot be told
            // apart from a media that is ending.
            return 0;
        }


        /// <summary>
        /// This function is called to set player window audio volume.
        /// 
        /// Available only in player version 1.10 and beyond.
        /// </summary>
        /// <param name="volume"> Value from 0 to 100. </param>
        public void SetVolume(uint volume)
        {
            if (this.thirdPartyServiceClient != null &&
                this.thirdPartyServiceClient.State == CommunicationState.Opened)
            {
                try
                {
                    // The value goes to the player unchecked. The documented range is 0 to 100.
                    this.thirdPartyServiceClient.SetVolume(volume);
                }
                catch (Exception)
                { }
            }
        }


        #endregion

        /**
         * 
         * Function that extract the media file name to retreive the channel id used when the app is updated to version 2.0
         * 
         * */
        private void SearchMedia(string text, string mediaName, long id, DateTime start, DateTime end, Boolean checkForTriggered, ref DataElementEx[] mediaList, ref int iCount)
        {
            string date = "";
            string startDate = "";
            string endDate = "";
            string name = "";
            Boolean isTriggeredContent = false;
            long channelId = -1;


            string[] strArrayToSet = text.Split(new char[] { ';' });

            // iCount is used as a write cursor shared with GetMediaLog. It is lowered here and
            // raised again only when the line matches, and the caller adds one after every line. A
            // rejected line leaves the cursor where it was; a matching line is written at the
            // cursor and then advances it. Example: with iCount 0, a rejected line goes 0 → -1 → 0
            // (after the caller's +1). A matching line goes 0 → -1 → 0, is stored at index 0, and
            // the caller moves it to 1.
            iCount = iCount - 1;

            // Lines with fewer than ten ';'-separated fields are skipped. Fields 0, 1, 2, 7, 8 and
            // 9 are read below as date, start, end, name, trigger flag and id.
            if (strArrayToSet.Length < 10)
                return;


            // An id of -1 selects filtering by name in field 7. Any other id selects filtering by
            // the id text in field 9, and the name is then ignored.
            if (id == -1)
            {
                if (String.IsNullOrEmpty(strArrayToSet[7])) // Empty name
                    return;

                // If we check for Triggered check name with triggered value
                if ((checkForTriggered == true && strArrayToSet[7] != "**" + mediaName) || (checkForTriggered == false && strArrayToSet[7] != mediaName))
                {
                    return;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(strArrayToSet[9])) // Empty ID
                    return;


                // This is a text comparison against the decimal form of the id, so "007" in the
                // log does not match id 7.
                if (strArrayToSet[9]!=id.ToString())
                {
                    return;
                }
            }


            // Check date
            if ((String.Compare(strArrayToSet[1],start.ToString("HH:mm:ss")) == -1) || (String.Compare(end.ToString("HH:mm:ss"), strArrayToSet[2]) == -1))
            {
                return;
            }


            // The cursor is restored only for lines that passed every filter, so the slot at
            // iCount is the next free one.
            iCount = iCount + 1;

            for (int i = 0; i < strArrayToSet.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        date = strArrayToSet[i];
                        break;
                    case 1:
                        startDate = strArrayToSet[i];
                        break;
                    case 2:
                        endDate = strArrayToSet[i];
                        break;
                    case 7:
                        if (checkForTriggered == true)
                        {
                            // The "**" marker is removed so the returned name equals the plain
                            // media name.
                            strArrayToSet[i] = strArrayToSet[i].Replace("**", "");
                        }

                        name = strArrayToSet[i];
                        break;
                    case 8:
                        // Only the exact text "1" counts as triggered content. Any other value is
                        // read as false.
                        isTriggeredContent = (strArrayToSet[i] == "1");
                        break;
                    case 9:
                        // Convert.ToInt64 throws on a non-numeric or out-of-range field 9. The
                        // exception reaches the catch in GetMediaLog, which aborts the whole read
                        // and returns false with mediaList set to null.
                        channelId = Convert.ToInt64(strArrayToSet[i]);
                        break;
                }
            }
            if (channelId != -1)
            {
                mediaList[iCount] = new DataElementEx(date, startDate, endDate, name, isTriggeredContent, channelId);
            }
            else
            {
                // This undoes the increment so the slot is reused by the next match. After the
                // parse above, channelId stays -1 only when field 9 itself is "-1".
                iCount = iCount - 1;
            }
        }

        /// <summary>
        /// This function retreives the media log information meeting the filter criteria
        /// </summary>
        /// <param name="mediaName">Media name to be used as a filter</param>
        /// <param name="date">Media played date to be used as a filter</param>
        /// <param name="start">Media played Start Time to be used as a filter</param>
        /// <param name="end">Media played end time to be used as a filter</param>
        /// <param name="mediaList">Returned filtered medialist</param>
        public bool GetMediaLog(long id, string mediaName, DateTime date, DateTime start, DateTime end, Boolean checkForTriggered, ref DataElementEx[] mediaList)
        {
            // sAppPath is filled only by Init from the registry. Calling this before Init, or on a
            // machine without the key, returns false.
            if (String.IsNullOrEmpty(sAppPath))
                return false;

            // Reconstruct the filename
            string path;
            int iCount = 0;

            // Today's log has no date suffix; earlier or later days use the "_yyyy-MM-dd" file
            // name. This compares the day against the local clock at call time.
            if ((date.ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd")))
            {
                path = sAppPath + @"\brilaren_ql_playback_" + date.ToString("yyyy-MM-dd") + ".log";
            }
            else
            {
                path = sAppPath + @"\brilaren_ql_playback.log";
            }


            try
            {
                if (File.Exists(path))
                {
                    // Read the log file
                    string[] strArray = File.ReadAllLines(path);

                    // The array is sized to the number of lines as an upper bound and is trimmed
                    // to the match count after the loop.
                    mediaList = new DataElementEx[strArray.Length];

                    foreach (string line in strArray)
                    {
                        // SearchMedia may leave this slot empty. The +1 below balances the -1 that
                        // SearchMedia applies on entry.
                        SearchMedia(line, mediaName, id, start, end, checkForTriggered, ref mediaList, ref iCount);

                        iCount = iCount+1;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any read or parse failure discards partial results, so callers get either a
                // complete filtered list or null.
                mediaList = null;
                return false;
            }
            

            if (iCount > -1)
            {
                // Resize the array
                Array.Resize<DataElementEx>(ref mediaList, iCount);
            }
            else
            {
                mediaList = null;
            }

            return true;
        }
    }


    //------------------------------------------------------
    // class used to receive data from Brilaren Qlayout Player
    //------------------------------------------------------
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    class ThirdPartyServiceCallback : IThirdPartyServiceCallback
    {
        #region
        BrilarenSdk TheQLSdk;
        public ThirdPartyServiceCallback(BrilarenSdk qLSdk)
        {
            this.TheQLSdk = qLSdk;
        }

        /// <summary>
        /// This callback runs on a WCF thread, so SetData and the DataIsReady handlers run off the
        /// caller's thread.
        /// </summary>
        public void SendDataToThirdPart(Int64[] MediaIdList, String[] MediaNameList, Int32[] mediaTypeList, Int64[] mediaDurationList, Boolean[] mediaIsTriggerList,
                                        Int64[] PlaylistIdList, String[] PlaylistNameList, Int64[] playlistDurationList)
        {
            this.TheQLSdk.SetData(MediaIdList, MediaNameList, mediaTypeList, mediaDurationList,mediaIsTriggerList, PlaylistIdList, PlaylistNameList, playlistDurationList);
        }

        /// <summary>
        /// The trigger flag and triggered-content flag are passed separately: one describes the
        /// element, the other how it started.
        /// </summary>
        public void SetCurrentPlayingMedia(Int64 MediaId, String MediaName, Int32 mediaType, Int64 MediaDuration, Boolean mediaIsTrigger, Boolean IsTriggeredContent)
        {
            this.TheQLSdk.SetCurrentPlayingElement(MediaId, MediaName, mediaType, MediaDuration ,mediaIsTrigger ,IsTriggeredContent);
        }
        #endregion
    }
    #endregion
}
