using System;

namespace tsActivationDataObjects.Example
{
	/// <summary>
	/// Uses the library as an installer does: load a configuration, validate its activation info,
	/// ask for each app whether it may be installed, and save the configuration again.
	/// </summary>
	public class Program
	{
		//*********************************************************************************
		//Name:         Main
		//Description:  Example CONFIG.xml SAVED.xml [upgrade] [reinstall]
		//*********************************************************************************
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: Example CONFIG.xml SAVED.xml [upgrade] [reinstall]");
				return 1;
			}

			bool bIsUpgrade = Array.IndexOf(args, "upgrade", 2) >= 0;
			bool bActivateAllEnabledEntries = Array.IndexOf(args, "reinstall", 2) >= 0;

			Configuration configuration = Configuration.DeSerialize(args[0]);

			string strErrMsg;
			bool bValid = configuration.ValidateActivationInfo(out strErrMsg, bActivateAllEnabledEntries, bIsUpgrade);
			Console.WriteLine("Activation info valid: {0}", bValid);
			if (strErrMsg != string.Empty)
			{
				Console.WriteLine(strErrMsg);
			}

			foreach (AccountingApp accApp in configuration.AccountingApps)
			{
				string strLine = string.Format("{0}: may be installed: {1}", accApp.ScreenName, configuration.IsValidAppToInstall(accApp));
				if (accApp.ToolTipText != string.Empty)
				{
					strLine = strLine + " (" + accApp.ToolTipText + ")";
				}
				Console.WriteLine(strLine);
			}

			configuration.Serialize(args[1]);
			return 0;
		}
	}
}
