/*
 * Models decoder options for a settings UI: a checkbox that can disable a dependent option and
 * toggle a symbol, and a selection from a fixed list. Enabled state raises property-change
 * notifications.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evsanix.Recognition.Settings
{
    public abstract class DecoderOption : PropChangedBase
    {
        internal DecoderOption(string label)
        {
            // Every option starts out enabled.
            this.label = label;
            this.isEnabled = true;
        }

        public string label { get; private set; }
        public bool isEnabled { get; private set; }

        public void setEnabled(bool e)
        {
            // An unchanged value returns early, so no notification is raised.
            if (isEnabled == e) return;
            isEnabled = e;
            NotifyOfPropertyChange(() => isEnabled);
        }
    }

    public class DecoderOptionCheck : DecoderOption
    {
        public DecoderOptionCheck(ScannerSettings.SymbolInfo symbol, string label, bool val = false, DecoderOption dep = null)
            : base(label)
        {
            this.symbol = symbol;
            this.dependent = dep;
            // This runs through the setter. Because m_value starts true, val = true changes
            // nothing, while val = false disables the dependent option and sets symbol.isEnabled
            // to false.
            this.value = val;
        }

        private readonly ScannerSettings.SymbolInfo symbol;
        private readonly DecoderOption dependent; // not null, this will be disabled if the checkbox is off
        private bool m_value = true;

        public bool value
        {
            get { return m_value; }
            set
            {
                if (m_value == value) return;
                m_value = value;
                // The dependent option is enabled exactly when this checkbox is checked.
                if (dependent != null) { dependent.setEnabled(m_value); }
                if (symbol != null) { symbol.isEnabled = value; }
            }
        }

    }

    public class DecoderOptionSelect : DecoderOption
    {
        public DecoderOptionSelect(string label, uint value, object[] options)
            : base(label)
        {
            this.options = options.ToList();
            // value is an index into options; an index past the end throws.
            this.selectedValue = options[value];
        }

        public IList<object> options { get; private set; }
        public object selectedValue { get; set; }
    }
}
