using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;

namespace tsActivationDataObjects
{ 
	[XmlRootAttribute()]
	public class Configuration
	{
	    public static readonly string INCORRECT_ACT_CODE = "The activation codes, number of uses, or registration name for these applications are incorrect:\n\n";
		public static readonly string ENTER_ACT_CODE_AGAIN = "\nVerify the activation information and enter it again.";
		public static readonly string INCORRECT_REQUIREMENT_AND
						= "You cannot install {0} without installing the following applications:\n\n";
		public static readonly string INCORRECT_REQUIREMENT_OR
						= "You cannot install {0} without installing one of the following applications:\n\n";
		public static readonly string ENTER_ACT_CODE_FOR_REQUIRED_APP = "\nEnter an activation code for the required applications.";
		public static readonly string CANNOT_EMPTY_ACTCODE_NUMUSES = "You cannot empty the activation code or number of uses for the following previously installed applications:\n\n";
		public static readonly string SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL = "\nSetting the activation code and number of uses to their original values.";

		public static readonly string TOOLTIP_INVALID_ACT_CODE = "The activation code, number of uses, or registration name is invalid.";
		public static readonly string TOOLTIP_INVALID_REQUIREMENT = "Missing an activation code for a required application.";

		// private structures and members
		private string _registrationName;
		private ArrayList _accountingApps;

		//function imports from our dll
		[DllImport("tsACV.dll")]
		public static extern int ValidateActivationCode(string strRegistrationName, string strScreenName, string strNumUses, StringBuilder strActivationCode);

		//*********************************************************************************
		//Name:         Default Constructor
		//Description:  Initializes members
		//*********************************************************************************
		public Configuration()
		{
			_registrationName = "";
			_accountingApps = new ArrayList();

		}

		//*********************************************************************************
		//Name:         Serialize
		//Description:  Serializes this object into the given xml file
		//*********************************************************************************
		public void Serialize(string xmlFileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

			XmlTextWriter writer = new XmlTextWriter(xmlFileName, System.Text.Encoding.Default);
			serializer.Serialize(writer, this);
			writer.Close();
		}


		//*********************************************************************************
		//Name:         DeSerialize
		//Description:  DeSerializes the given xml file into an instance
		//              of this object and return it
		//*********************************************************************************
		public static Configuration DeSerialize(string xmlFileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

			using XmlTextReader reader = new XmlTextReader(xmlFileName);
			Configuration configuration = (Configuration)serializer.Deserialize(reader);
			reader.Close();

			//For the getOrigValues of Cannot be removed Objects
			foreach (AccountingApp app in configuration.AccountingApps)
			{
				if (app.CannotBeRemoved)
				{
					app.OriginalNumUses = app.NumUses;
					app.OriginalActivationCode = app.ActivationCode;
				}
			}

			return configuration;
		}

		// Function: "ValidateActivationInfo"
		// Purpose : Loops thru the components and validates the activation code for each visible component. Upon encountering an
		//				error, the function will return False, and fill the error message in strErrMsg. Otherwise, if all
		//				activation codes are valid, we return True.
		// IN	:	bActivateAllEnabledEntries	: true if the user is reinstalling tools, false if upgrading.
		// OUT	:	strErrMsg					: the message describing any failures
		// RTN	:  true if passed, false if failed
		public bool ValidateActivationInfo(out string strErrMsg, bool bActivateAllEnabledEntries, bool bIsUpgrade)
		{
			string strAppNames	= "";
			bool bAnyError		= false;
			strErrMsg			= "";

			Hashtable AppsList = new Hashtable();

			if (bIsUpgrade == true)
			{
				foreach (AccountingApp accApp in _accountingApps)
				{
					Trace.WriteLine( string.Format( "Screen name: {0}", accApp.ScreenName ) );
					// Built the accApp hashtable to be used for Name determination
                    AppsList.Add(accApp.ScreenName, accApp);

					bool bReset = false;

					if (accApp.CannotBeRemoved == true)
					{
						if (accApp.ActivationCode == string.Empty)
						{
							accApp.ActivationCode = accApp.OriginalActivationCode;
							accApp.NumUses  = accApp.OriginalNumUses;
							bReset = true;
#if (DEBUG)
							Trace.WriteLine( string.Format( "Num Uses: {0}" , accApp.NumUses ) );
							Trace.WriteLine( "Activation Code: restored to its original value." );
#endif
						}
						if (bReset == true)
						{
							bAnyError = true;
							strAppNames = strAppNames + accApp.FullAppName + "\n";
						}

					}
				}

				if (bAnyError == true)
				{
					ClearODBCActivationCode( AppsList );

					strErrMsg = CANNOT_EMPTY_ACTCODE_NUMUSES + strAppNames + SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL;
					return false;
				}
			}

			strAppNames = "";

			// First, validate all activation codes against their NumUse, RegistrationName, ScreenName entries.
			string strTempNumUses;
			{
				System.Collections.Hashtable ValidatedAppList = new System.Collections.Hashtable();

				AppsList.Clear();

				foreach (AccountingApp accApp in _accountingApps)
				{
					//to mark the success of the entry into the form
					accApp.IsValidActivationInfo = true;
					accApp.HasNumUsesButNoActCode = false;
					//Fill temp list
                    AppsList.Add(accApp.ScreenName, accApp);

					if ( Configuration.IsExemptFromValidation( accApp, bActivateAllEnabledEntries, true ) == false )
					{
						// Override the NumUses attribute if specified.
						// This function currently only called from quick install
						if ( accApp.OverrideNumUses != string.Empty )
						{
							strTempNumUses = accApp.OverrideNumUses ;
						}
						else
						{
							strTempNumUses = accApp.NumUses; 
						}

						// The OD app is a special app. It is pre-activated at the factory. If this is a quick install, "activationcode" could
						// be blank. We need to change preactivated in MemoryAppsList so tsQIServer will send it to tower client.
						if ( accApp.ScreenName == "OD" && accApp.ActivationCode == string.Empty )
						{
							accApp.PreActivated = 1;
						}
						else if ( accApp.ScreenName == "OD" && accApp.ActivationCode != string.Empty )
						{
							accApp.PreActivated = 0;
						}						

						// Now, do the validation. 
						StringBuilder strActCode	= new StringBuilder();
						strActCode.Append( accApp.ActivationCode );
						int iRetVal					= Configuration.ValidateActivationCode( this.RegistrationName, accApp.AbbrAppName, strTempNumUses, strActCode );
						accApp.ActivationCode		= strActCode.ToString();

						if (iRetVal == 0)
						{
							if ( accApp.NumUses != string.Empty && accApp.ActivationCode == "")
							// For cases when the numuses is specified in the datafile. 
							// tsACV.dll flags for all cases invalid user count. However in this sitaution we want to just 
							// disable the feature
							{
								accApp.HasNumUsesButNoActCode = true;
							}
							else
							// case when we feed it an invalid activation code.
							{
								accApp.IsValidActivationInfo = false;
								accApp.ToolTipText = Configuration.TOOLTIP_INVALID_ACT_CODE;
							}
							
							strAppNames = strAppNames + accApp.FullAppName + "\n";
							bAnyError = true;
						}
						else
						{
							ValidatedAppList.Add(accApp.ScreenName, accApp);
						}
					}
						
				}

				if ( bAnyError == true )
				{
					ClearODBCActivationCode( ValidatedAppList );

					strErrMsg = INCORRECT_ACT_CODE + strAppNames + ENTER_ACT_CODE_AGAIN;
					return false;
				}

				bAnyError = false;

				// Second, validate all features. If anything is wrong, return false.
				foreach (AccountingApp accApp in _accountingApps)
				{
					if ( Configuration.IsExemptFromValidation( accApp, bActivateAllEnabledEntries, true  ) == false )
					{
						strAppNames = string.Empty;

						// Loop thru the app's feature requirement list, if this app has any feature requirements.
						foreach ( FeatureRequirement featureRequirement in accApp.FeatureRequirements )
						{
							//Reset for Revalidations
							featureRequirement.IsMissing = false;

							string strFeatureRequirementAppName = ( AppsList[featureRequirement.ScreenName] as AccountingApp ).FullAppName;
							strAppNames = strAppNames + strFeatureRequirementAppName + "\n";

							if ( accApp.CombineFeatureRequirementsMethod == 0 )		// OR
							{
								bAnyError = true; 	// until proven otherwise...
								if ( ValidatedAppList.Contains( featureRequirement.ScreenName ) == true )
								{
									bAnyError = false;		// Found a match, ok to break out of foreach loop now.
									break;
								}
							}
							else				// must be AND
							{
								if( ValidatedAppList.Contains( featureRequirement.ScreenName ) == false )
								{
									bAnyError = true; 
									featureRequirement.IsMissing = true;
								}
							}
						}

						if ( bAnyError == true )			// no match found, display a helpful message that list all acceptable solutions.
						{
							ClearODBCActivationCode( ValidatedAppList );

							if ( accApp.CombineFeatureRequirementsMethod == 0 )
							{
								strErrMsg = string.Format( INCORRECT_REQUIREMENT_OR, accApp.FullAppName ) + strAppNames;
								
								//mark all as invalid req
								foreach ( FeatureRequirement featureRequirement in accApp.FeatureRequirements )
								{
									//cause all missing
									featureRequirement.IsMissing = true;
								}
							}
							else
							{
								strErrMsg = string.Format( INCORRECT_REQUIREMENT_AND, accApp.FullAppName ) + strAppNames;
							}
							strErrMsg = strErrMsg + ENTER_ACT_CODE_FOR_REQUIRED_APP;
							accApp.ToolTipText = Configuration.TOOLTIP_INVALID_REQUIREMENT;
							return false;
						}
					}
				}
			}

			return true;
		}


		private static void ClearODBCActivationCode( Hashtable ValidatedHash )
		{
			// Clears the activation code of a pre-activated OD app.
			if ( ValidatedHash.Contains( "OD" ) == true )
			{
				AccountingApp odbc = (AccountingApp) ValidatedHash[ "OD" ];
				if (odbc.PreActivated == 1)
					{
						odbc.ActivationCode = "";
					}									
			}
		}

		// I made this a public static method so that the validation code can be exercised through unit tests.
		public static bool IsExemptFromValidation(AccountingApp accApp, bool bActivateAllEnabledEntries, bool bCheckNumUses)
		{
			if ( accApp.AbbrAppName == "OD" || accApp.AbbrAppName == "TS" )
			{
				return false;	// it should never exempt from activation code verification.
			}
			
			// not visible and not a feature; exempt from checking. Also, if pre-activated, return true.
			if ( accApp.Visible == 0 )
				return true;

			if ( accApp.PreActivated == 1 )
			{
				return true;
			}

			if ( accApp.AlwaysInstall == 1 )
				return true;

			// covers the case where: user is doing a fresh reinstall; he wants to activate everything -- 
			if (bActivateAllEnabledEntries == true)
				if (accApp.EnableActivationCode == 1)
					return false;
			
			// only check stuff that the user typed something into.
			if ( bCheckNumUses == true )
			{
				if ( accApp.NumUses == string.Empty && accApp.ActivationCode == string.Empty )
				{
					return true;
				}
			}
			else
			{
				if ( accApp.ActivationCode == string.Empty )
				{
					return true;
				}
			}

			return false;

		}

		public bool IsValidAppToInstall( AccountingApp accApp )
		{
			bool returnVal = true;

			//if AlwaysInstall , we need to always show the app - so return true
			if (accApp.AlwaysInstall == 1)
			{
				return true;
			}

			System.Collections.Hashtable ValidatedAppList = new System.Collections.Hashtable();

			// init our comparison hashtable to those app's who have activationCodes decrypted.
			foreach (AccountingApp accAppTemp in _accountingApps)
			{	
				if ( accAppTemp.ActivationCode != "" )		// Made it this far already, so activatioCode is either decrypt or null
					ValidatedAppList.Add( accAppTemp.ScreenName, accAppTemp );
			}
			
			// OR, and invisible: at least one requirement must be matched
			if ( ( accApp.CombineFeatureRequirementsMethod == 0) && (accApp.Visible == 0) )
			{
				returnVal = false; // until proven otherwise..

				bool Matched = false;

				foreach ( FeatureRequirement featureRequirement in accApp.FeatureRequirements )
				{
					//check to see if its in our decrypted hash
					if ( ValidatedAppList.Contains( featureRequirement.ScreenName ) == true )
					{
						Matched = true;
						break;//tell that the match was found so we can return
					}

				}

				//report our findings
				return Matched;
			}

			// Note that:
			//    -if Combine..  == AND, then every requirement must be matched.
			if ( ( accApp.CombineFeatureRequirementsMethod == 1 ) && (accApp.Visible == 0) )
			{
				returnVal = true;
				bool Matched = true;

				foreach ( FeatureRequirement featureRequirement in accApp.FeatureRequirements )
				{
					//check to see if its in our decrypted hash
					if ( ValidatedAppList.Contains( featureRequirement.ScreenName ) == false)
					{
						Matched = false;
						break;
					}
				}

				return Matched;
			}

			//if the feature is visible then we only need the activation code to be decrypted
			if ( accApp.Visible == 1 && accApp.ActivationCode != "")
			{
				return true;
			}
			//cant install without
			if ( accApp.Visible == 1 && accApp.ActivationCode == "")
			{
				return false;
			}


			//return what we reported from the Features validation
			return returnVal;
		}

		// Properties
		[XmlElement()]
		public string RegistrationName
		{
			get { return _registrationName; }
			set { _registrationName = value; }
		}

		[XmlArrayItem(Type=typeof(AccountingApp))]
		public ArrayList AccountingApps
		{
			get { return _accountingApps; }
			set { _accountingApps = value; }
		}

	}
}
