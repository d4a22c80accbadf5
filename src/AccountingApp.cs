using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Text;

namespace tsActivationDataObjects
{
	public class AccountingApp
	{

	    #region Fields

	    // private structures and members
		private string _screenName;
		private string _abbrAppName;
		private string _versionInfoFile;
		private string _fullAppName;
		private int _alwaysInstall;
		private int _visible;
		private int _displayOrder;
		private int _enableActivationCode;
		private int _enableUses;
		private int _combineFeatureRequirementsMethod;
		private int _preActivated;
		private string _activationCode;
		private string _numUses;
		private ArrayList _featureRequirements;
		private bool _bIsValid;
		private string _tipText;
		private string _overrideNumUses;
		private string _origActivationCode;
		private string _origNumUses;
		private bool _cannotBeRemoved;
		private bool _hasNumUsesButNoActCode;

        #endregion Fields


        /// <summary>
        /// Initializes a new instance of the <see cref="AccountingApp"/> class.
        /// </summary>
		public AccountingApp()
		{
			_screenName = string.Empty;
			_abbrAppName = string.Empty;
			_versionInfoFile = string.Empty;
			_fullAppName = string.Empty;
			_alwaysInstall = 0;
			_visible = 0;
			_displayOrder = 0;
			_enableActivationCode = 0;
			_enableUses = 0;
			_combineFeatureRequirementsMethod = 0;
			_preActivated = 0;
			_activationCode = string.Empty;
			_numUses = string.Empty;
			_featureRequirements = new ArrayList();
			_bIsValid = true;
			_tipText = string.Empty;
			_overrideNumUses = string.Empty;
			_origActivationCode = string.Empty;
			_origNumUses = string.Empty;
			_cannotBeRemoved = false;
			_hasNumUsesButNoActCode = false;
		}

        /// <summary>
        /// Validates the activationinfo of just this item.
        /// </summary>
        /// <param name="strRegistrationName">Name of the registration.</param>
        /// <param name="bActivateAllEnabledEntries">if set to <c>true</c> all enabled entries are activated.</param>
        /// <returns></returns>
		public bool ValidateActivationInfo(string strRegistrationName, bool bActivateAllEnabledEntries)
		{
			bool bValidActivationInfo = true;
			this.IsValidActivationInfo = true;

		
			// filter apps out that we dont care about
			if (Configuration.IsExemptFromValidation(this, bActivateAllEnabledEntries, false) == true)
				return true;

			// An OD app with an empty code is pre-activated, and is accepted without calling the native check.
			if ( AbbrAppName == "OD" && ActivationCode == "" )
			{
				//The Validation is Ok
				PreActivated = 1;
				return true;
			}

			string strTempNumUses;
			// Override the NumUses attribute if specified.
			// This function currently only called from quick install
			if ( OverrideNumUses != string.Empty )
			{
				strTempNumUses = OverrideNumUses ;
			}
			else
			{
				strTempNumUses = NumUses; 
			}

			// The OD app is a special app. It is pre-activated at the factory. If this is a quick install, "activationcode" could
			// be blank. We need to change preactivated in MemoryAppsList so tsQIServer will send it to tower client.
			if ( ScreenName == "OD" && ActivationCode == string.Empty )
			{
				PreActivated = 1;
			}
			else if ( ScreenName == "OD" && ActivationCode != string.Empty )
			{
				PreActivated = 0;
			}						

			// Now, do the validation. 
			StringBuilder strActCode	= new StringBuilder();
			strActCode.Append( ActivationCode );
			// The native call may rewrite the code in place; the buffer is copied back into
			// ActivationCode even when validation fails.
			int iRetVal					= Configuration.ValidateActivationCode( strRegistrationName, AbbrAppName, strTempNumUses, strActCode );
			ActivationCode				= strActCode.ToString();
			// A return of 0 means failure; any other value is success.
			if (iRetVal == 0)
			{
				this.IsValidActivationInfo = false;
				this.ToolTipText = Configuration.TOOLTIP_INVALID_ACT_CODE;
				bValidActivationInfo = false;
			}

			return bValidActivationInfo;
		}


		#region Properties

		// Properties
		[XmlAttribute()]
		public string ScreenName
		{
			get { return _screenName; }
			set { _screenName = value; }
		}

		[XmlAttribute()]
		public string AbbrAppName
		{
			get { return _abbrAppName; }
			set { _abbrAppName = value; }
		}

		[XmlAttribute()]
		public string VersionInfoFile
		{
			get { return _versionInfoFile; }
			set { _versionInfoFile = value; }
		}

		[XmlAttribute()]
		public string FullAppName
		{
			get { return _fullAppName; }
			set { _fullAppName = value; }
		}

		[XmlAttribute()]
		public int AlwaysInstall
		{
			get { return _alwaysInstall; }
			set { _alwaysInstall = value; }
		}

		[XmlAttribute(DataType="int")]
		public int Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		[XmlAttribute(DataType="int")]
		public int DisplayOrder
		{
			get { return _displayOrder; }
			set { _displayOrder = value; }
		}

		[XmlAttribute(DataType="int")]
		public int EnableActivationCode
		{
			get { return _enableActivationCode; }
			set { _enableActivationCode = value; }
		}

		[XmlAttribute(DataType="int")]
		public int EnableUses
		{
			get { return _enableUses; }
			set { _enableUses = value; }
		}

		[XmlAttribute(DataType="int")]
		public int CombineFeatureRequirementsMethod
		{
			get { return _combineFeatureRequirementsMethod; }
			set { _combineFeatureRequirementsMethod = value; }
		}

		[XmlAttribute(DataType="int")]
		public int PreActivated
		{
			get { return _preActivated; }
			set { _preActivated = value; }
		}
		[XmlAttribute()]
		public string ActivationCode
		{
			get { return _activationCode; }
			set { _activationCode = value; }
		}

		[XmlAttribute()]
		public string NumUses
		{
			get { return _numUses; }
			// Assigning "0" stores an empty string, so an XML value of 0 reads back as no number
			// of uses and is not written out again.
			set { //tsTABilling is validating on 0 so we cant have it -->the decision to not have 0 stems from the tsdataobjects.java Activation.java
				if(value =="0")
				{
					_numUses = "";
				}
				else
				{_numUses = value;}
			}
		}
		/// <summary>
		/// Not serialized; filled by Configuration.DeSerialize only for apps that cannot be
		/// removed.
		/// </summary>
		[XmlIgnore()]
		public string OriginalNumUses
		{
			get { return _origNumUses; }
			set { _origNumUses = value; }
		}
		[XmlIgnore()]
		public string OriginalActivationCode
		{
			get { return _origActivationCode; }
			set { _origActivationCode = value; }
		}

		/// <summary>
		/// When true, an upgrade that empties the activation code restores the original code and
		/// number of uses and reports an error.
		/// </summary>
		[XmlAttribute()]
		public bool CannotBeRemoved
		{
			get { return _cannotBeRemoved; }
			set { _cannotBeRemoved = value; }
		}
		
		/// <summary>
		/// ScreenName values here are looked up among the configuration's apps; a name with no
		/// matching app makes Configuration.ValidateActivationInfo throw.
		/// </summary>
		[XmlArrayItem(Type=typeof(FeatureRequirement))]
		public ArrayList FeatureRequirements
		{
			get { return _featureRequirements; }
			set { _featureRequirements = value; }
		}
		
		[XmlIgnore()]
		public bool IsValidActivationInfo
		{
			get { return _bIsValid; }
			set { _bIsValid = value; }
		}
		//to bind mouse-overs to when an app fails with incorrect activation code / registration
		[XmlIgnore()]
		public string ToolTipText
		{
			get 
			{ 
				return _tipText; 
			}
			set 
			{ 
				_tipText = value; 
			}
		}

		/// <summary>
		/// When not empty, this value is sent to the native check in place of NumUses, while
		/// NumUses itself is left as it is.
		/// </summary>
		[XmlAttribute()]
		public string OverrideNumUses
		{
			get { return _overrideNumUses; }
			set {_overrideNumUses = value; }
		}
		[XmlIgnore()]
		public bool HasNumUsesButNoActCode
		{
			get { return _hasNumUsesButNoActCode; }
			set { _hasNumUsesButNoActCode = value; }
		}

        #endregion Properties

    }

}
