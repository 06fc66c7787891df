/*
 * Builds scanner settings from JSON and lets callers adjust the hot spot, the active scanning
 * areas and the camera facing afterwards. The constructor parses the JSON into
 * BarcodeScannerSettings and wraps it in ScanSettings. The setters write into that ScanSettings,
 * which internal code reads through Settings. The camera preference is kept separately and
 * defaults to back.
 */
using System;
using Evsanix.Recognition;
using Evsanix.BarcodePicker;
using Windows.Foundation;
using Point = Windows.Foundation.Point;

namespace BarcodeScannerPlugin
{
    public sealed class ScanSettingsProxyImpl
    {
        private BarcodeScannerSettings m_barcodeScannerSettings;
        private ScanSettings m_settings;
        private CameraFacingPreference m_cameraFacingPreference;

        public ScanSettingsProxyImpl(string jsonData) 
        {
            m_barcodeScannerSettings = BarcodeScannerSettings.FromJson(jsonData);
            m_settings = new ScanSettings(m_barcodeScannerSettings);
            m_cameraFacingPreference = CameraFacingPreference.Back;
        }
        internal ScanSettings Settings 
        {
            get { return m_settings; }
        }

        public void SetScanningHotSpot(float x, float y) 
        {
            m_settings.ScanningHotSpot = new Point(x, y);
        }
        public void SetActiveScanningAreaLandscape(float x, float y, float w, float h) 
        {
            m_settings.ActiveScanningAreaLandscape = new Rect(x, y, w, h);
        }
        public void SetActiveScanningAreaPortrait(float x, float y, float w, float h) 
        {
            m_settings.ActiveScanningAreaPortrait = new Rect(x, y, w, h);
        }

        /// <summary>
        /// Only "front", in any letter case, selects the front camera. Any other value, such as
        /// "rear", selects back. A null facing throws on ToLower.
        /// </summary>
        public void SetCameraFacing(string facing) 
        {
            if (facing.ToLower() == "front") 
            {
                m_cameraFacingPreference = CameraFacingPreference.Front;
            }
            else 
            {
                m_cameraFacingPreference = CameraFacingPreference.Back;
            }
        }
        internal CameraFacingPreference GetCameraFacingPreference() 
        {
            return m_cameraFacingPreference;
        }
    }
}
