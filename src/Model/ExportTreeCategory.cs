using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PCBIM.Model
{
    /// <summary>
    /// Node of the export tree (type, storey, slab). IsChecked is raised so that checking a whole
    /// branch from code shows in the tree.
    /// </summary>
    public class ExportTreeCategory : INotifyPropertyChanged
    {
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Number { get; set; }
        public ObservableCollection<ExportTreeCategory> ChildrenNodes { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public ExportTreeCategory()
        {
            ChildrenNodes = new ObservableCollection<ExportTreeCategory>();
        }
    }
}
