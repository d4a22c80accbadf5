/*
 * Holds one product's name, description, version-info file name and uninstall flag as XML
 * attributes, so that MiscProductInfo can read and write a list of them. XmlSerializer builds each
 * item through the constructor, so an attribute missing from the file leaves an empty string, or
 * false for the flag.
 */
using System.Xml;
using System.Xml.Serialization;

namespace tsActivationDataObjects
{
	public class FeatureMiscProduct
	{

        #region Fields

		// private structures and members
		private string _productName;
		private string _productDescription;
		private string _versionInfoFile;
		private bool _bLeaveActiveOnUninstall;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureMiscProduct"/> class.
        /// </summary>
		public FeatureMiscProduct()
		{
			_productName = string.Empty;
			_productDescription = string.Empty;
			_versionInfoFile = string.Empty;
			_bLeaveActiveOnUninstall = false;
		}

		// Properties
		[XmlAttribute()]
		public string ProductName
		{
			get { return _productName; }
			set { _productName = value; }
		}

		[XmlAttribute()]
		public string ProductDescription
		{
			get { return _productDescription; }
			set { _productDescription = value; }
		}

		[XmlAttribute()]
		public string VersionInfoFile
		{
			get { return _versionInfoFile; }
			set { _versionInfoFile = value; }
		}

		/// <summary>
		/// Written back as the text true or false, so a file spelling the value another way (for
		/// example 1) reads the same but does not round-trip to the same text.
		/// </summary>
		[XmlAttribute()]
		public bool LeaveActiveOnUninstall
		{
			get { return _bLeaveActiveOnUninstall; }
			set { _bLeaveActiveOnUninstall = value; }
		}
    }

}
