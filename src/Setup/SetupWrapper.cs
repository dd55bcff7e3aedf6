using System;
using System.IO;
using System.Xml.Serialization;
using EvtaDor.DirsAndFiles;
using EvtaDor.Xml;

namespace EvtaDor.Setup
{
	/// <summary>
	/// Universal Setup Wrapper. 
	/// Note: Whether something was read from the backing xml file is reported
	/// through the Property IsLoaded
	/// </summary>
    public class SetupWrapper
    {
        public virtual bool LoadOrCreate(bool createAsLoaded = false)
        {
			return false;
		}

        public virtual bool Load()
        {
			return false;
		}

        public virtual bool Save(XmlSerialization.EnumParams param = XmlSerialization.EnumParams.None)
        {
			return false;
		}
    }

    /// <summary>
	/// Setup Wrapper, 
	/// If IsLoaded is false no setup is available in the backup file, i.e. the items were created by new default
	/// what means that in case of Load() the file was not found and default is used.
	///  Public: T Items, IsLoaded
	/// </summary>
	/// <typeparam name="T"></typeparam>
    public class SetupWrapper<T> : SetupWrapper where T : class, new()
    {
		// Properties
		public	 SpecialDirs.EnumLocationType LocationType { get; set; } = SpecialDirs.EnumLocationType.LocationExe;
		public	 string FilePath { get; set; } = string.Empty;
		public	 string FileName { get; set;	} = "Setup";
		public	 string FileExtension { get; set; } = "xml";

		public SetupWrapper(bool createDefaultNow = true)
		{
			if (createDefaultNow) items = Activator.CreateInstance<T>();
		}

		private string inPath;
		public  string InPath {
			get {
				return inPath;
			}
			set {
				inPath = value;
			}
		}
		// Intern
		private T items;

		 public bool IsLoaded { get; private set; }

		public T Items {
			get => items;
			set => items = value;
		}

		//============================
		public override bool LoadOrCreate(bool createAsLoaded = false)
		{
			if (!Load())
			{
				Save();

				if (createAsLoaded)
				{
					IsLoaded = true;
				}
			}

			return IsLoaded;
		}
		//===============
		public override bool Load()
		{
			string dir = GetDirectoryFull();

			// Load file or create empty one
			items = XmlSerialization.XmlFileToClass<T>(dir, FileName + "." + FileExtension);
			if (items != null)
			{
				IsLoaded = true;
			}
			else
			{
				items = Activator.CreateInstance<T>();
			}

			return IsLoaded;
		}

		//======================
		public override bool Save(XmlSerialization.EnumParams param = XmlSerialization.EnumParams.None)
		{
			// Save
			return XmlSerialization.ClassToXmlFile<T>(GetDirectoryFull(), FileName + "." + FileExtension, items, param);
		}

		//=======================
		private string GetDirectoryFull()
		{
			string dir = string.Empty;

			switch (LocationType)
			{
				case SpecialDirs.EnumLocationType.InPath:
					if (!string.IsNullOrWhiteSpace(InPath)) dir = InPath;
					break;
				case SpecialDirs.EnumLocationType.LocationExe:
					dir = SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.StartUpExe);
					break;
				case SpecialDirs.EnumLocationType.StartUpExe:
				case SpecialDirs.EnumLocationType.ActualUserApplicationData:
				case SpecialDirs.EnumLocationType.AllUsersApplicationData:
					dir = SpecialDirs.GetDirectory(LocationType);
					break;
			}

			if (!string.IsNullOrWhiteSpace(FilePath))
			{
				dir = Path.Combine(dir, FilePath);
			}

			DirsAndFiles.Dirs.CreateIfNotExist(dir);
			return dir;
		}
	}
}
