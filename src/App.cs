/*
 * Sets up the add-in's folder locations for the rest of the program and keeps the add-in ID. There
 * is one shared instance, built when the type is first used. The constructor derives every folder
 * from one fixed root and creates the temporary folder if it is missing. The add-in ID can be
 * assigned once.
 */
using System;
using System.IO;

namespace PCBIM
{
    public sealed class App
    {
        public static readonly  App Instance = new App();
        private Guid _addinId = Guid.Empty;

        private App()
        {
            // Every other path below is combined from this fixed root, so changing it moves all of
            // them.
            AppPath = @"C:\programdata\Autodesk\Revit\Addins\2018\PCBIM";
            ConfigPath = Path.Combine(AppPath, @"Config");
            ImagePath = Path.Combine(AppPath, @"Image");
            TmpPath = Path.Combine(AppPath, @"TmpPath");
            Template =Path.Combine(AppPath, @"Template");
            RFAPath = Path.Combine(AppPath, @"download\Family");
            // Only the temporary folder is created here; the other folders must already exist.
            if (!Directory.Exists(TmpPath))
                Directory.CreateDirectory(TmpPath);
        }

        public string AppPath { get; private set; }

        public string ConfigPath { get; private set; }

        public string TmpPath { get; private set; }

        public string Template { get; private set; }

        public string IconPath { get; private set; }

        public string ImagePath { get;private set; }

        public string RFAPath { get;private set; }

        public Guid AddinID
        {
            get
            {
                return _addinId;
            }

            // The assert runs only in debug builds, so in a release build assigning Guid.Empty
            // while the ID is still empty leaves it assignable.
            set
            {
                System.Diagnostics.Debug.Assert(value != Guid.Empty);
                // A second non-empty assignment throws, so the first value stays.
                if (_addinId != Guid.Empty)
                    throw new NotImplementedException("AddinId是只读的!");
                _addinId = value;
            }
        }
    }
}
