using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// Text box for whole numbers; the windows read its Text with int.Parse. Typed or pasted text
    /// with any non-digit is refused.
    /// </summary>
    public class RvNumTextBox : TextBox
    {
        private static readonly Regex NonDigit = new Regex("[^0-9]+");

        public RvNumTextBox()
        {
            DataObject.AddPastingHandler(this, (sender, e) =>
            {
                string text = e.DataObject.GetData(DataFormats.Text) as string;
                if (text == null || NonDigit.IsMatch(text))
                {
                    e.CancelCommand();
                }
            });
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            if (NonDigit.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The space key raises no text input, so it is refused here.
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
