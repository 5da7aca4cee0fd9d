/*
 * A WPF window that drives a BrilarenSdk instance. The constructor subscribes to the SDK's
 * DataIsReady and NewPlayingElement events before calling Init. Each event handler uses
 * Dispatcher.Invoke to refresh the media and playlist lists or the playing-element label on the UI
 * thread. Button handlers read the list selection, the loop text box and the media-cut checkbox,
 * then pass a play, release or engine command to the SDK. Each handler that calls the SDK first
 * checks the field for null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IxviLin;

namespace ThirdPartyTestApp
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Parameterless delegate type, so the UI-update methods can be handed to Dispatcher.Invoke
        /// as a Delegate.
        /// </summary>
        private delegate void MyDelegate();

        private BrilarenSdk brilarenSdk;
        /// <summary>
        /// Assigned once in the constructor and passed to Dispatcher.Invoke by the matching SDK
        /// event handler.
        /// </summary>
        private MyDelegate SetData;
        private MyDelegate SetNewPlayingElement;
        /// <summary>
        /// Rebuilt from the SDK's lists on every DataIsReady, so it holds a copy taken at that
        /// moment.
        /// </summary>
        private ObservableCollection<DataElement> MediaList;
        private ObservableCollection<DataElement> PlaylistList;

        public MainWindow()
        {
            InitializeComponent();

            SetData = setData;
            SetNewPlayingElement = setNewPlayingElement;

            brilarenSdk = new BrilarenSdk();
            // Subscribing before Init means any event raised from Init itself still reaches these
            // handlers.
            brilarenSdk.DataIsReady += brilarenSdk_DataIsReady;
            brilarenSdk.NewPlayingElement += brilarenSdk_NewPlayingElement;
            brilarenSdk.Init();
        }

        private void brilarenSdk_DataIsReady(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs setData on the window's UI thread and blocks the raising
            // thread until it finishes, so controls are only touched by the thread that owns them.
            this.Dispatcher.Invoke(SetData);
        }

        private void brilarenSdk_NewPlayingElement(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(SetNewPlayingElement);
        }

        private void setData()
        {
            // Later changes to the SDK's own lists do not appear here until the next DataIsReady
            // rebuilds these copies.
            MediaList = new ObservableCollection<DataElement>(brilarenSdk.MediaList);
            PlaylistList = new ObservableCollection<DataElement>(brilarenSdk.PlaylistList);

            lvMedia.ItemsSource = MediaList;
            lvPlaylist.ItemsSource = PlaylistList;

            // A reload clears the playing label until the next NewPlayingElement event sets it.
            lbPlayingElement.Content = "";
        }

        private void setNewPlayingElement()
        {
            // Wraps the name in double quotes, so a name of Intro is shown as "Intro".
            lbPlayingElement.Content = "\"" + brilarenSdk.CurrentPlayingElement.name + "\"";
        }

        private int GetLoopNumber()
        {
            int nbLoop;
            // If parsing fails, TryParse leaves 0, so text such as "abc" or an empty box sends 0
            // loops.
            int.TryParse(tbLoop.Text, out nbLoop);
            return nbLoop;
        }

        private bool GetMediaCut()
        {
            // An indeterminate (null) checkbox state counts as checked.
            return chkMediaCut.IsChecked ?? true;
        }

        private void buttonPlayMedia_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                // One selected item goes to PlayMedia. Several go to PlayMediaList in
                // SelectedItems order. With no selection, nothing happens.
                if (lvMedia.SelectedItems.Count == 1)
                {
                    brilarenSdk.PlayMedia((DataElement)lvMedia.SelectedItem, GetLoopNumber(), GetMediaCut());
                }
                else if (lvMedia.SelectedItems.Count > 1)
                {
                    List<DataElement> selectedItems = new List<DataElement>();
                    foreach (DataElement selectedItem in lvMedia.SelectedItems) selectedItems.Add(selectedItem);
                    brilarenSdk.PlayMediaList(selectedItems.ToArray(), GetLoopNumber(), GetMediaCut());
                }
            }
        }

        private void buttonPlayPlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null && lvPlaylist.SelectedItem != null)
                brilarenSdk.PlayPlaylist((DataElement)lvPlaylist.SelectedItem, GetLoopNumber(), GetMediaCut());
        }

        private void buttonPlayWebUrl_Click(object sender, RoutedEventArgs e)
        {
            int duration;
            // As with the loop count, unparsable text gives a duration of 0.
            int.TryParse(tbWebDuration.Text, out duration);
            if (brilarenSdk != null) brilarenSdk.PlayWebUrl(tbWebUrl.Text, duration,GetLoopNumber(), GetMediaCut());
        }

        private void buttonStreamingUrl_Click(object sender, RoutedEventArgs e)
        {
            int duration;
            int.TryParse(tbStreamingDuration.Text, out duration);
            if (brilarenSdk != null) brilarenSdk.PlayStreamingUrl(tbStreamingUrl.Text, duration, GetLoopNumber(), GetMediaCut());
        }

        private void buttonRelease_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                brilarenSdk.ReleasePlayback();
            }
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process at once with exit code 0. The SDK is not released or closed first.
            Environment.Exit(0);
        }

        /// <summary>
        /// Hide the 'Layer Player' to unvailable links between layers on BrilarenQL.
        /// </summary>
        private void buttonHideEngine_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                brilarenSdk.HideEngine();
            }
        }

        /// <summary>
        /// Show the 'Layer Player'.
        /// </summary>
        private void buttonShowEngine_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                brilarenSdk.ShowEngine();
            }
        }

        /// <summary>
        /// Close the 'Layer Player'. You will not be able to show it again, and you will not be able 
        /// to works on the media with the SDK, until you restart the 'Layer Player'.
        /// </summary>
        private void buttonCloseEngine_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                brilarenSdk.CloseEngine();
            }
        }
        private void btTimeToEnd_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                // Shows the SDK's returned value with an " ms" suffix appended.
                lbTimeToEnd.Content = brilarenSdk.GetTimeToEndOfMedia() + " ms";
            }
        }

        /// <summary>
        /// Show the 'Layer Player' for the second time and the next time.
        /// This method HAS TO BE CALLED, to show the 'Layer player' after the first time. Otherwise, the media play back will be paused, and an exception will be thrown.
        /// </summary>
        private void buttonStartEngine_Click(object sender, RoutedEventArgs e)
        {
            if (brilarenSdk != null)
            {
                brilarenSdk.StartEngine();
            }
        }
    }
}
