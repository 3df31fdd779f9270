/*
 * Holds the installation folder typed by the user and checks it at two levels. A light check runs
 * on every change and only drives the warning flag. Validated creates the folder and its UI
 * subfolder on disk and reports the first problem through InvalidPathText. Setting InvalidPathText
 * always turns the warning on, so every failure that Validated reports shows it. The folder starts
 * at a fixed path under Program Files.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class DestinationFolderViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private bool _showInvalidPathWarning;
        private string _destinationFolder = @"C:\Program Files\LANDETRO\AlraDex";

        public string DestinationFolder
        {
            get { return _destinationFolder; }
            set
            {
                _destinationFolder = value;

                OnPropertyChanged("DestinationFolder");

                // Runs after the change notification. ValidatePath itself sets InvalidPathText,
                // which switches the warning on, so this assignment decides the final state. A
                // path that passes ends with the warning hidden.
                ShowInvalidPathWarning = !ValidatePath(_destinationFolder);
            }
        }

        public bool ShowInvalidPathWarning
        {
            get { return _showInvalidPathWarning; }
            set
            {
                _showInvalidPathWarning = value;

                OnPropertyChanged("ShowInvalidPathWarning");
            }
        }

        private string _invalidPathText;

        /// <summary>
        /// Fails when any character is above code 255 or when DirectoryInfo rejects the string. A
        /// path containing '€' (code 8364) fails at once, while accented Latin letters pass the
        /// first check. A null path throws from Any, which sits outside the try.
        /// </summary>
        private bool ValidatePath(string path)
        {
            if (path.Any(ch => (ch > 255)))
            {
                InvalidPathText = "Installation path contains invalid characters";
                return false;
            }

            try
            {
                var dirInfo = new DirectoryInfo(path);

                if (dirInfo == null)
                {
                    InvalidPathText = "Installation path contains invalid characters";
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                InvalidPathText = "Installation path contains invalid characters";
                return false;
            }
        }

        public string InvalidPathText
        {
            get { return _invalidPathText; }
            set
            {
                _invalidPathText = value;

                OnPropertyChanged("InvalidPathText");

                ShowInvalidPathWarning = true;
            }
        }

        /// <summary>
        /// Checks required folders exist/can be created (AlraDex + AlraDex\UI)
        /// </summary>
        /// <returns>TRUE if the path is valid/sets InvalidPathText property.</returns>
        public bool Validated()
        {
            if (string.IsNullOrEmpty(_destinationFolder))
            {
                InvalidPathText = "Empty destination folder specified!";
                return false;
            }
            // A missing folder is created here and left in place even if a later check fails.
            if (!Directory.Exists(_destinationFolder))
            {
                try
                {
                    Directory.CreateDirectory(_destinationFolder);
                }
                catch (Exception)
                {
                    InvalidPathText = "Destination folder cannot be created!";
                    return false;
                }
                if (!Directory.Exists(_destinationFolder))
                {
                    InvalidPathText = "Destination folder does not exist!";
                    return false;
                }
            }

            // The UI subfolder goes through the same create-and-recheck steps as the main folder.
            if (!Directory.Exists(Path.Combine(_destinationFolder, "UI")))
            {
                try
                {
                    Directory.CreateDirectory(Path.Combine(_destinationFolder, "UI"));
                }
                catch (Exception)
                {
                    InvalidPathText = "Destination folder cannot be created!";
                    return false;
                }
                if (!Directory.Exists(Path.Combine(_destinationFolder, "UI")))
                {
                    InvalidPathText = "Destination folder does not exist!";
                    return false;
                }
            }

            try
            {
                var di = new DirectoryInfo(_destinationFolder);
                if (!di.Exists)
                {
                    InvalidPathText = "Destination folder does not exist!";
                    return false;
                }
                // FullName is the resolved absolute path, so anything that does not resolve to
                // exactly the typed text, ignoring case, is rejected. A relative entry such as
                // "Apps\AlraDex" resolves against the current directory and fails here, although
                // the folders above were already created relative to it.
                if (!di.FullName.Equals(_destinationFolder, StringComparison.InvariantCultureIgnoreCase))
                {
                    InvalidPathText = "Destination folder does not exist!";
                    return false;
                }
            }
            catch (Exception)
            {
                InvalidPathText = "Destination folder does not exist!";
                return false;
            }
            return true;
        }
    }
}
