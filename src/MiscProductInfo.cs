using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

namespace tsActivationDataObjects
{ 
	/// <summary>
	/// The root element name comes from the class name, so renaming the class changes the XML
	/// format.
	/// </summary>
	[XmlRootAttribute()]
	public class MiscProductInfo
	{
		// private structures and members
		private ArrayList _featureMiscProducts;

		//*********************************************************************************
		//Name:         Default Constructor
		//Description:  Initializes members
		//*********************************************************************************
		public MiscProductInfo()
		{
			_featureMiscProducts = new ArrayList();
		}

		//*********************************************************************************
		//Name:         Serialize
		//Description:  Serializes this object into the given xml file
		//*********************************************************************************
		public void Serialize(string xmlFileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MiscProductInfo));

			// The file is written in the system default code page rather than UTF-8, so the bytes
			// can differ from machine to machine.
			XmlTextWriter writer = new XmlTextWriter(xmlFileName, System.Text.Encoding.Default);
			serializer.Serialize(writer, this);
			writer.Close();
		}


		//*********************************************************************************
		//Name:         DeSerialize
		//Description:  DeSerializes the given xml file into an instance
		//              of this object and return it
		//*********************************************************************************
		public static MiscProductInfo DeSerialize(string xmlFileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MiscProductInfo));

			// Deserialize throws on malformed XML; the reader is closed then too.
			using XmlTextReader reader = new XmlTextReader(xmlFileName);
			MiscProductInfo miscProductInfo = (MiscProductInfo)serializer.Deserialize(reader);
			reader.Close();

			return miscProductInfo;
		}

		// Properties
		[XmlArrayItem(Type=typeof(FeatureMiscProduct))]
		public ArrayList FeatureMiscProducts
		{
			get { return _featureMiscProducts; }
			set { _featureMiscProducts = value; }
		}

	}
}
