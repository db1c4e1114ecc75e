/*
 * A WPF dialog that records a chamfer type for each of four sides of a slab edge: up, down, left
 * and right. The constructor seeds all four sides from one type and checks the matching radio
 * buttons. Clicking a side's preview image checks that side's radio button and stores the type in
 * the side's field, picking the type from text in the image's source URI. Save and cancel set
 * DialogResult, and the caller then reads the four public properties.
 */
using static PCBIM.Enum.WpfEnum;
using System;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// ChamferSettingWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ChamferSettingWnd : Window
    {
        /// <summary>
        /// Each side has a private field and a read-only property; the A initialisers are always
        /// overwritten by the constructor.
        /// </summary>
        private ChamferType _upSelChamfer = ChamferType.A;
        public ChamferType UpSelChamfer => _upSelChamfer;
        private ChamferType _downSelChamfer = ChamferType.A;
        public ChamferType DownSelChamfer => _downSelChamfer;
        private ChamferType _leftSelChamfer = ChamferType.A;
        public ChamferType LeftSelChamfer => _leftSelChamfer;
        private ChamferType _rightSelChamfer = ChamferType.A;
        public ChamferType RightSelChamfer => _rightSelChamfer;
        /// <summary>
        /// Copies one chamfer type into all four sides. For example, passing C sets all four fields
        /// to C and checks the four C radio buttons.
        /// </summary>
        public ChamferSettingWnd(ChamferType chamferType)
        {
            this.InitializeComponent();
            this._upSelChamfer = chamferType;
            this._downSelChamfer = chamferType;
            this._leftSelChamfer = chamferType;
            this._rightSelChamfer = chamferType;
            // Only B to E check radio buttons here; for A, or any other value, no radio button is
            // set by this constructor, though the four fields still take the passed value.
            if (chamferType == ChamferType.B)
            {
                this._upChamferBRBtn.IsChecked = true;
                this._downChamferBRBtn.IsChecked = true;
                this._leftChamferBRBtn.IsChecked = true;
                this._rightChamferBRBtn.IsChecked = true;

            }
            else if (chamferType == ChamferType.C)
            {
                this._upChamferCRBtn.IsChecked = true;
                this._downChamferCRBtn.IsChecked = true;
                this._leftChamferCRBtn.IsChecked = true;
                this._rightChamferCRBtn.IsChecked = true;
            }
            else if (chamferType == ChamferType.D)
            {
                this._upChamferDRBtn.IsChecked = true;
                this._downChamferDRBtn.IsChecked = true;
                this._leftChamferDRBtn.IsChecked = true;
                this._rightChamferDRBtn.IsChecked = true;
            }
            else if (chamferType == ChamferType.E)
            {
                this._upChamferERBtn.IsChecked = true;
                this._downChamferERBtn.IsChecked = true;
                this._leftChamferERBtn.IsChecked = true;
                this._rightChamferERBtn.IsChecked = true;
            }
        }

        /// <summary>
        /// When the window was opened with ShowDialog, setting DialogResult to true closes it and
        /// makes ShowDialog return true, so the caller knows to read the four Sel properties.
        /// </summary>
        private void _saveBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Setting false closes a modal window with a false result; the side fields may still hold
        /// changes from image clicks, so the caller should ignore them on false.
        /// </summary>
        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void RVBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Handles a click on any image of the up side. The sender must be an Image, or the cast
        /// throws InvalidCastException.
        /// </summary>
        private void UpImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selH = (Image)sender;
            // The type is found from the source URI text rather than from which control was
            // clicked, so the images' source paths must contain 倒角 followed by the letter.
            var uriStr = selH.Source.ToString();
            // The tests run A to E and the first match wins; a source matching none of them leaves
            // the radio buttons and the field unchanged. For example, a source containing 倒角D
            // skips the A, B and C tests, checks the up D radio button and sets the up field to D.
            if (uriStr.Contains("倒角A"))
            {
                this._upChamferARBtn.IsChecked = true;
                this._upSelChamfer = ChamferType.A;
            }
            else if (uriStr.Contains("倒角B"))
            {
                this._upChamferBRBtn.IsChecked = true;
                this._upSelChamfer = ChamferType.B;
            }
            else if (uriStr.Contains("倒角C"))
            {
                this._upChamferCRBtn.IsChecked = true;
                this._upSelChamfer = ChamferType.C;
            }
            else if (uriStr.Contains("倒角D"))
            {
                this._upChamferDRBtn.IsChecked = true;
                this._upSelChamfer = ChamferType.D;
            }
            else if (uriStr.Contains("倒角E"))
            {
                this._upChamferERBtn.IsChecked = true;
                this._upSelChamfer = ChamferType.E;
            }
        }

        private void UpRVBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Same matching as the up-side handler, applied to the down side's radio buttons and
        /// field.
        /// </summary>
        private void DownImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selH = (Image)sender;
            // A null Source would throw NullReferenceException here, so every down image needs a
            // source set.
            var uriStr = selH.Source.ToString();
            if (uriStr.Contains("倒角A"))
            {
                this._downChamferARBtn.IsChecked = true;
                this._downSelChamfer = ChamferType.A;
            }
            else if (uriStr.Contains("倒角B"))
            {
                this._downChamferBRBtn.IsChecked = true;
                this._downSelChamfer = ChamferType.B;
            }
            else if (uriStr.Contains("倒角C"))
            {
                this._downChamferCRBtn.IsChecked = true;
                this._downSelChamfer = ChamferType.C;
            }
            else if (uriStr.Contains("倒角D"))
            {
                this._downChamferDRBtn.IsChecked = true;
                this._downSelChamfer = ChamferType.D;
            }
            else if (uriStr.Contains("倒角E"))
            {
                this._downChamferERBtn.IsChecked = true;
                this._downSelChamfer = ChamferType.E;
            }
        }

        /// <summary>
        /// Same matching as the up-side handler, applied to the left side's radio buttons and
        /// field.
        /// </summary>
        private void LeftImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selH = (Image)sender;
            var uriStr = selH.Source.ToString();
            // Because Contains is used, the letter may appear anywhere after 倒角 in the path, for
            // example within a folder or file name.
            if (uriStr.Contains("倒角A"))
            {
                this._leftChamferARBtn.IsChecked = true;
                this._leftSelChamfer = ChamferType.A;
            }
            else if (uriStr.Contains("倒角B"))
            {
                this._leftChamferBRBtn.IsChecked = true;
                this._leftSelChamfer = ChamferType.B;
            }
            else if (uriStr.Contains("倒角C"))
            {
                this._leftChamferCRBtn.IsChecked = true;
                this._leftSelChamfer = ChamferType.C;
            }
            else if (uriStr.Contains("倒角D"))
            {
                this._leftChamferDRBtn.IsChecked = true;
                this._leftSelChamfer = ChamferType.D;
            }
            else if (uriStr.Contains("倒角E"))
            {
                this._leftChamferERBtn.IsChecked = true;
                this._leftSelChamfer = ChamferType.E;
            }
        }

        /// <summary>
        /// Same matching as the up-side handler, applied to the right side's radio buttons and
        /// field.
        /// </summary>
        private void RightImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selH = (Image)sender;
            var uriStr = selH.Source.ToString();
            // The radio button and the field are set together in each branch, which keeps the
            // displayed choice and the value read by RightSelChamfer the same after an image
            // click.
            if (uriStr.Contains("倒角A"))
            {
                this._rightChamferARBtn.IsChecked = true;
                this._rightSelChamfer = ChamferType.A;
            }
            else if (uriStr.Contains("倒角B"))
            {
                this._rightChamferBRBtn.IsChecked = true;
                this._rightSelChamfer = ChamferType.B;
            }
            else if (uriStr.Contains("倒角C"))
            {
                this._rightChamferCRBtn.IsChecked = true;
                this._rightSelChamfer = ChamferType.C;
            }
            else if (uriStr.Contains("倒角D"))
            {
                this._rightChamferDRBtn.IsChecked = true;
                this._rightSelChamfer = ChamferType.D;
            }
            else if (uriStr.Contains("倒角E"))
            {
                this._rightChamferERBtn.IsChecked = true;
                this._rightSelChamfer = ChamferType.E;
            }
        }
    }
}
