/*
 * Plays a WAV sound embedded in the assembly through a hidden MediaElement that never starts on
 * its own. Calls to beep return at once while isEnabled is false. Otherwise playback is handed to
 * @global.startOnGuiThread. Requests made while a beep is already sounding are dropped, and the
 * MediaEnded handler stops the element so the next Play starts from the beginning.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;

namespace Evsanix.BarcodePicker.Utils
{
	public class Beeper
	{
		private readonly MediaElement mBeep;
        private volatile bool m_bEnabled;

		public Beeper()
		{
            m_bEnabled = true;
			mBeep = new MediaElement();
			mBeep.AutoPlay = false;

			// The resource name is this class's namespace followed by ".Beep.wav". A missing
			// resource makes the constructor throw.
			string manifestPath = string.Format("{0}.{1}", GetType().Namespace, "Beep.wav");

			var s = typeof(Beeper).GetTypeInfo().Assembly.GetManifestResourceStream(manifestPath);
			if(s == null)
			{
				throw new Exception("Beep.wav was not found in resources");
			}
			var ms = s.AsRandomAccessStream();
			mBeep.SetSource(ms, "audio/x-wav");
			mBeep.Visibility = Visibility.Collapsed;
			mBeep.MediaEnded += mBeep_MediaEnded;
		}

		private void mBeep_MediaEnded(object sender, RoutedEventArgs e)
		{
			// Stop rewinds to the start, so a later Play plays the whole sound again.
			mBeep.Stop();
		}

		public void beep()
		{
            if(!m_bEnabled) {
                return;
            }
			@global.startOnGuiThread(beepImpl);
		}

		private void beepImpl()
		{
			// Skipping while playing collapses rapid repeated scans into a single sound.
			if(mBeep.CurrentState == MediaElementState.Playing) {
				return;
			}
			mBeep.Play();
		}
        
        public bool isEnabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }
	}
}
