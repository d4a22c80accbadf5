using System.Xml;
using System.Xml.Serialization;

namespace tsActivationDataObjects
{
	/// <summary>
	/// FeatureRequirements defines what the user needs to activate on their end
	/// before they can activate a feature
	/// </summary>
	public class FeatureRequirement	
	{
		// private structures and members
		private string _screenName;
		/// <summary>
		/// Not serialized; set during validation so the form can mark each requirement that is not
		/// met. Under OR, every requirement is marked once none is met.
		/// </summary>
		private bool _missing;

		//*********************************************************************************
		//Name:         Default Constructor
		//Description:  Initializes members
		//*********************************************************************************
		public FeatureRequirement()
		{
			_screenName = "";
			_missing = false;
		}

		// Properties
		[XmlAttribute()]
		public string ScreenName
		{
			get { return _screenName; }
			set { _screenName = value; }
		}
		[XmlIgnore()]
		public bool IsMissing
		{
			get { return _missing; }
			set { _missing = value; }
		}

	}
}
