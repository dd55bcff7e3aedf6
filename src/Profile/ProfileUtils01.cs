using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Xml.Serialization;

using System.Diagnostics;
using System.Text.RegularExpressions;
using EvtaDor.DirsAndFiles;
using static EvtaDor.DirsAndFiles.SpecialDirs;
using EvtaDor.Setup;


namespace EvtaDor.Profile
    {
    /// <summary>
    /// Keeps a list of profiles, one folder each under a base folder, plus the shared settings
    /// saying which profile is active.
    /// </summary>
    public class ProfileUtils01
        {
        // CONSTANTS

        public const string Default = "Vychozi";
        const string GlobalProfileSetupFileName = "ProfilesSetup";
        const string OneProfileSetupFileName = "ProfileSetup.xml";

        public const string profileNewTyepA = "Zcela čistý";
        public const string profileNewTyepB = "Kopie nastaveného";


        // FIELDS

        public OneProfileSetup ProfileActual { get; private set; }   // muze mit default hodnotu pri !setup.Items.Enable
        /// <summary>
        /// When profiles are switched off, the default profile is always reported even if
        /// ProfileActual holds something else.
        /// </summary>
        public string ProfileActualName
            {
            get
                {
                return setup.Items.Enable
                    ? (ProfileActual != null ? ProfileActual.Name : ProfileDefault.Name)
                    : ProfileDefault.Name;
                }
            }
        public string ProfileActualDir
            {
            get
                {
                return setup.Items.Enable
                    ? (ProfileActual != null ? ProfileActual.DirName : ProfileDefault.DirName)
                    : ProfileDefault.DirName;
                }
            }


        private DlgProfile dlgProfile;
        private bool initOK;
        private string dirBase = string.Empty;
        private OneProfileSetup ProfileDefault = new OneProfileSetup() { DirName = Default, Name = Default };
        private List<OneProfileSetup> profiles = new List<OneProfileSetup>();
        private SetupWrapper<ProfilesSetup> setup = new SetupWrapper<ProfilesSetup>(true)
            {
            FileName = GlobalProfileSetupFileName
            };


        // METHODS

        #region Constructor

        public ProfileUtils01()
            { }

        #endregion

        #region Methods

        /// <summary>
        /// Metoda se vola pri startu aplikace.
        /// </summary>
        /// <param name="owner">Parent window</param>
        /// <param name="dirBaseIn">Zakladni adresar, ve kterem jsou ulozeny profily.</param>
        /// <param name="profileName">Nazev profilu, ktery se ma pouzit. Pokud se nezada, pouzije se posledni.</param>
        public void Init(Window owner, string dirBaseIn, string profileName = null)
            {
            if (initOK)
                return;

            // Setup

            setup.LocationType = EnumLocationType.InPath;
            setup.InPath = dirBase = dirBaseIn;
            // With ShowAlways set, the dialog is shown at start; otherwise the last or named
            // profile is chosen without asking.
            setup.LoadOrCreate(false);

            // Run algoritm
            if (setup.Items.ShowAlways)
                Select(owner);
            else
                UpdateListOfProfiles(false, profileName);

            initOK = true;
            }
        
        /// <summary>
        /// Metoda zobrazi dialogove okno, kde se da volit uzivatelsky profil a zakladat nove.
        /// </summary>
        /// <param name="owner">Parent window</param>
        /// <param name="useNewProfileNow">Pokud nastavite TRUE, tak dojde ke startu aplikace s novym profilem.
        /// Pokud FALSE, tak se jen ulozi informace o novem profilu.</param>
        /// <returns>Vrati hodnotu TRUE, pokud probehla akce v poradku.</returns>
        public bool Select(Window owner, bool useNewProfileNow = true)
            {
            dlgProfile = new DlgProfile() { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            if (owner != null)
                {
                dlgProfile.Owner = owner;
                }
            dlgProfile.profileUtils = this;

            // Presun udaje z struktury do controls
            dlgProfile.cbProfilesEnable.IsChecked = setup.Items.Enable;
            dlgProfile.cbShowAlways.IsChecked = setup.Items.ShowAlways;

            // Naplni obsah ComboBox
            UpdateListOfProfiles(true);

            // Vsechno ostatni je disable, kdyz ShowProfiles je false
            dlgProfile.gbSelection.IsEnabled = dlgProfile.gbNew.IsEnabled = dlgProfile.gbDelete.IsEnabled = setup.Items.Enable;

            // Zobrazeni dialogu
            bool? result = dlgProfile.ShowDialog();
            // Both false and a null result count as cancel.
            if (result == false)
                return false;

            // Read selected profile
            setup.Items.ProfileLast = ((OneProfileSetup)dlgProfile.cbProfiles.SelectedItem).Name;
            SaveSettings(false);
            if (useNewProfileNow)
                UpdateListOfProfiles(false);

            // Uvolneni okna
            dlgProfile = null;

            return true;
            }

        public void Create(string type, string name, string note)
            {
            // Test na platny nazev profilu

            // The name must also give one folder inside the base folder: no separators, no
            // characters a file name cannot hold, and not only dots.
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Trim('.', ' ').Length == 0)
                {
                MessageBox.Show("Neni platny nazev profilu!", "Novy profil");
                return;
                }

            // Profil

            OneProfileSetup oneProfileSetupNew = new OneProfileSetup()
                {
                Name = name,
                Note = note
                };
            // The folder name is the name without diacritics and spaces; "Můj Profil" becomes
            // "MujProfil", so names differing only by these or by letter case clash.
            oneProfileSetupNew.DirName = EvtaDor.Others.Cestina01.RemoveDiacritism(name);
            oneProfileSetupNew.DirName = Regex.Replace(oneProfileSetupNew.DirName, " ", "");

            // Kontrola, ze profil neexistuje

            if (profiles.Find((item) => { return string.Equals(item.DirName, oneProfileSetupNew.DirName, StringComparison.OrdinalIgnoreCase); }) != null)
                {
                MessageBox.Show("Profil s timto nazvem jiz existuje!", "Novy profil");
                return;
                }

            // Adresar

            string dir = Path.Combine(dirBase, oneProfileSetupNew.DirName);
            Directory.CreateDirectory(dir);
            // A copy takes the whole folder of the active profile, files included, before its own
            // setup file is written.
            if (type == profileNewTyepB)
                {
                //  Typ B: Z profilu se prekopiruje cely adresar profilu.
                Dirs.DirectoryCopy(Path.Combine(dirBase, ProfileActualDir), dir, true);
                }

            // Ulozeni do setup souboru

            EvtaDor.Xml.XmlSerialization.ClassToXmlFile(dir, OneProfileSetupFileName, oneProfileSetupNew, EvtaDor.Xml.XmlSerialization.EnumParams.None);

            // Znovu se precte obsah seznamu

            UpdateListOfProfiles(true);
            }
        public void Remove()
            {
            OneProfileSetup profileOneSetup = (OneProfileSetup)dlgProfile.cbProfiles.SelectedItem;
            // Assumes ProfileActual is set; UpdateListOfProfiles never leaves it null.
            if (profileOneSetup.Name == Default || profileOneSetup.Name == ProfileActual.Name)
                {
                MessageBox.Show("Profil 'Vychozi' nebo prave aktivni nelze odstranit!", "Odstraneni profilu");
                return;
                }
            // Jinak odstranim adresar profilu

            Directory.Delete(Path.Combine(dirBase, profileOneSetup.DirName), true);

            // Znovu se precte obsah seznamu

            UpdateListOfProfiles(true);
            }

        public void SelectAndAppRestart(Window windows)
            {
            if (!Select(windows, false))
                return;
            // Starts a new copy of the program before shutting down this one.
            Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Shutdown();
            }
        /// <summary>
        /// Metoda se vola pri zmene v controlech okna.
        /// Slouzi pro zjisteni, zda se dela nejaky zasadni zasah do nastaveni, pro prepnuti tlacitka.
        /// </summary>
        /// <returns></returns>
        public bool ButtonSettngSaveEnable()
            {
            // Missing check box values count as false.
            return dlgProfile.cbProfilesEnable.IsChecked.GetValueOrDefault() != setup.Items.Enable
                || dlgProfile.cbShowAlways.IsChecked.GetValueOrDefault() != setup.Items.ShowAlways;
            }
        public void SaveSettings(bool restart = true)
            {
            // Ulozeni informaci o show

            setup.Items.ShowAlways = dlgProfile.cbShowAlways.IsChecked.GetValueOrDefault();
            setup.Items.Enable = dlgProfile.cbProfilesEnable.IsChecked.GetValueOrDefault();
            // Turning profiles off also moves the last profile back to the default so the next
            // start uses it.
            if (!setup.Items.Enable)
                setup.Items.ProfileLast = Default;
            setup.Save(EvtaDor.Xml.XmlSerialization.EnumParams.None);

            // Select calls this with false, so it saves the choice without restarting.
            if (!restart)
                return;

            // Restart
            Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Shutdown();
            }

        private void UpdateListOfProfiles(bool toConmboBox, string profileName = null)
            {
            //  Vymaz seznam
            profiles.Clear();
            OneProfileSetup profileOne = null;

            //  Obnovi ho
            foreach (string item in Directory.GetDirectories(dirBase))
                {
                profileOne = null;

                // Nacti strukturu setup pro profil
                if (File.Exists(Path.Combine(item, OneProfileSetupFileName)))
                    {
                    // A setup file that fails to load gives null, and the folder name is then used
                    // as the profile name.
                    profileOne = EvtaDor.Xml.XmlSerialization.XmlFileToClass<OneProfileSetup>(item, OneProfileSetupFileName);
                    }
                // A default folder without a setup file is skipped here and added once below.
                if (profileOne == null && Path.GetFileName(item) != Default)
                    {
                    profileOne = new OneProfileSetup()
                        {
                        Name = Path.GetFileName(item)
                        };
                    }
                if (profileOne != null)
                    {
                    profileOne.DirName = Path.GetFileName(item);
                    profiles.Add(profileOne);
                    }
                }

            // Ochrana pro existecni Default slozku, i pokud nem existuje jeji setupfile.
            if (profiles.Find(item => { return item.Name == ProfileDefault.Name; }) == null)
                {
                // Makes sure the list always holds the default profile first, so the selection
                // never ends up empty.
                profiles.Insert(0, ProfileDefault);
                }

            // Najdu aktualni profil

            ProfileActual = null;
            // A name given to Init wins over the stored last profile; names are compared exactly.
            if (!string.IsNullOrWhiteSpace(profileName))
                {
                ProfileActual = profiles.Find((item) =>
                    {
                    return item.Name == profileName;
                    });
                }
            else if (!string.IsNullOrWhiteSpace(setup.Items.ProfileLast))
                {
                ProfileActual = profiles.Find((item) =>
                    {
                    return item.Name == setup.Items.ProfileLast;
                    });
                }
            if (!setup.Items.Enable || ProfileActual == null)
                ProfileActual = ProfileDefault;

            // Connect na control dlgProfile
            if (toConmboBox)
                {
                // Setting the source to null first makes the combo box reload, because the same
                // list object is given back.
                dlgProfile.cbProfiles.ItemsSource = null;
                dlgProfile.cbProfiles.ItemsSource = profiles;
                dlgProfile.cbProfiles.SelectedItem = ProfileActual;
                }
            }
        #endregion


        public EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType ProfileActualExtLoc
            {
            get { return EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.InPath; }
            }
        public string ProfileActualExtDir
            {
            get { return Path.Combine(dirBase, ProfileActualDir); }
            }

        }
    }
