/*
 * Lets a caller see and switch one symbology of an engine settings object as a boolean.
 */
namespace Evsanix.Recognition.Settings
{
    public static class ScannerSettings
    {
        /// <summary>
        /// One symbology of a scanner's settings; isEnabled enables or disables it there.
        /// </summary>
        public class SymbolInfo
        {
            private readonly BarcodeScannerSettings settings;
            public readonly BarcodeSymbology symbology;

            public SymbolInfo(BarcodeScannerSettings settings, BarcodeSymbology symbology)
            {
                this.settings = settings;
                this.symbology = symbology;
            }

            /// <summary>
            /// Each read looks in the settings' symbology table and each write calls
            /// EnableSymbology, so changes made elsewhere show here too.
            /// </summary>
            public bool isEnabled
            {
                get { return settings.Symbologies[symbology].Enabled; }
                set { settings.EnableSymbology(symbology, value); }
            }
        }
    }
}
