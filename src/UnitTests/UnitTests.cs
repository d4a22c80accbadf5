/*
 * NUnit tests that load XML files from the working directory and check Configuration and
 * MiscProductInfo against them. Two round-trip tests rewrite a loaded file and compare it line by
 * line with its source. The validation tests check the returned flag, the exact error text and the
 * flags left on one app. The install tests call IsValidAppToInstall on every app and write each
 * result through a trace listener, which the teardown closes and removes.
 */
using System;

using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;

namespace tsActivationDataObjects.UnitTests
{
	[NUnit.Framework.TestFixture]
	public class UnitTests
	{
		/// <summary>
		/// Each test reassigns this from a fresh DeSerialize, so no test depends on what an earlier
		/// test left in it.
		/// </summary>
		private Configuration _configuration;

		/// <summary>
		/// All names are relative, so they resolve against the process's working directory: the
		/// input XML files must be there, and output and trace files are created or overwritten
		/// there.
		/// </summary>
		private string _SerializedOutput = "UnitTestSerialized.xml";
		private string _validationTestTUO = "ValidationTestTUO.xml";
		private string _validationTestBATS = "ValidationTestBATS.xml";
		private string _ANDTest = "ValidationANDTest.xml";
		private string _ORTest = "ValidationORTest.xml";

		private string _IsInstalledTestFail = "IsInstallableTestFail.xml";
		private string _IsInstalledTestFailTrace = "IsInstallableTestFailTrace.txt";
		private string _IsInstalledTestSuccess = "IsInstallableTestSuccess.xml";
		private string _IsInstalledTestSuccessTrace = "IsInstallableTestSuccessTrace.txt";
		private string _MiscProductsBaseline = "tsMiscProductsDataObjectsUnitTestBase.xml";
		private string _MiscProductsUnitTest = "tsMiscProductsDataObjectsUnitTest.xml";
    
		public UnitTests()
		{
		}

		[NUnit.Framework.Test]
		public void SerializationTest()
		{
			_configuration = Configuration.DeSerialize( _validationTestTUO );

			_configuration.Serialize( _SerializedOutput ); 

			// The rewritten file must match the source text exactly, so differences in formatting,
			// attribute order or encoding fail the test, and a NumUses of "0" in the source would
			// be written back empty by the NumUses setter.
			CompareFiles(_validationTestTUO, _SerializedOutput);
		}

		[NUnit.Framework.Test]
		public void ValidationTest()
		{
			_configuration = Configuration.DeSerialize( _validationTestTUO );

			string strErrMsg;
			// The first false keeps apps other than OD and TS exempt when both their code and
			// number of uses are empty; the second false skips the upgrade pass that restores apps
			// that cannot be removed.
			bool bValidationTrueForPassingTestDataA = _configuration.ValidateActivationInfo( out strErrMsg, false, false );
			if ( bValidationTrueForPassingTestDataA == false )
			{
				throw new Exception( strErrMsg );
			}


			_configuration = Configuration.DeSerialize( _validationTestBATS );
			bool bValidationTrueForPassingTestDataB = _configuration.ValidateActivationInfo( out strErrMsg, false, false );
			if ( bValidationTrueForPassingTestDataB == false )
			{
				throw new Exception( strErrMsg );
			}
		}


		[NUnit.Framework.Test]
		public void ValidationANDFailureTest()
		{
			string strExpectedErrMsg;
			// The requirement messages are built only after every typed code was accepted, and the
			// tsACV.dll stand-in refuses every code: Advanced Retail's typed code is refused first.
			strExpectedErrMsg = Configuration.INCORRECT_ACT_CODE +
									"Advanced Retail\n" +
									Configuration.ENTER_ACT_CODE_AGAIN;

			_configuration = Configuration.DeSerialize( _ANDTest );

			string strErrMsg;
			// When any code is refused, the first pass returns before the requirement checks run,
			// so the expected text is the invalid-code message rather than
			// INCORRECT_REQUIREMENT_AND.
			bool bValidationFalseForFailingTestData = _configuration.ValidateActivationInfo( out strErrMsg, false, false );
			if ( bValidationFalseForFailingTestData == true )
			{
				throw new Exception( "Expected failure: ValidationANDFailureTest returned true" );
			}
			else
			{
				if ( strErrMsg != strExpectedErrMsg )
				{
					throw new Exception( string.Format( 
													"Expected error message:\n{0}\nWe got:\n{1}", 
													strExpectedErrMsg, strErrMsg ) );
				}
			}

			// Index 2 is the third app in file order; a refused non-empty code clears its
			// IsValidActivationInfo and sets the invalid-code tooltip.
			AccountingApp accApp = (AccountingApp) _configuration.AccountingApps[2];
			if ( accApp.IsValidActivationInfo == true || accApp.ToolTipText != Configuration.TOOLTIP_INVALID_ACT_CODE )
			{
				throw new Exception( "Expected Advanced Retail to be marked with an invalid activation code" );
			}
		}

		[NUnit.Framework.Test]
		public void ValidationORFailureTest()
		{
			string strExpectedErrMsg;
			// Advanced Retail has only a number of uses, which the stand-in refuses too.
			strExpectedErrMsg = Configuration.INCORRECT_ACT_CODE +
									"Advanced Retail\n" +
									Configuration.ENTER_ACT_CODE_AGAIN;

			_configuration = Configuration.DeSerialize( _ORTest );
			string strErrMsg;
			bool bValidationFalseForFailingTestData = _configuration.ValidateActivationInfo( out strErrMsg, false, false );
			if ( bValidationFalseForFailingTestData == true )
			{
				throw new Exception( "Expected failure: ValidationORFailureTest returned true" );
			}
			else
			{
				if ( strErrMsg != strExpectedErrMsg )
				{
					throw new Exception( string.Format( 
													"Expected error message:\n{0}\nWe got:\n{1}", 
													strExpectedErrMsg, strErrMsg ) );
				}
			}

			// An app whose code is empty after the native call but which has a number of uses is
			// only flagged HasNumUsesButNoActCode. Its IsValidActivationInfo keeps the true set at
			// the top of the loop, yet its name is still listed and the call still fails.
			AccountingApp accApp = (AccountingApp) _configuration.AccountingApps[2];
			if ( accApp.HasNumUsesButNoActCode == false || accApp.IsValidActivationInfo == false )
			{
				throw new Exception( "Expected Advanced Retail to be marked as having a number of uses but no activation code" );
			}
		}

		[NUnit.Framework.Test]
		public void AccountingAppValidationTest()
		{
			// An OD app with an empty code is accepted without calling the native check, and is
			// flagged as pre-activated.
			AccountingApp odApp = new AccountingApp();
			odApp.ScreenName = "OD";
			odApp.AbbrAppName = "OD";
			odApp.Visible = 1;
			// An OD app is never exempt, and the empty-code branch returns before the native
			// check, so setting Visible does not change this result.
			if ( odApp.ValidateActivationInfo( "Test Company", false ) == false || odApp.PreActivated != 1 )
			{
				throw new Exception( "Expected an OD app with an empty activation code to be accepted and pre-activated" );
			}

			// A typed code is refused by the native check and kept as it was typed.
			_configuration = Configuration.DeSerialize( _ANDTest );
			AccountingApp accApp = (AccountingApp) _configuration.AccountingApps[2];
			// With false as the second argument, only an empty code exempts the app, so the typed
			// code reaches the native check. That check writes its result back into
			// ActivationCode, which must still equal the typed value afterwards.
			bool bValid = accApp.ValidateActivationInfo( _configuration.RegistrationName, false );
			if ( bValid == true || accApp.ActivationCode != "AR-1193-0042" ||
				accApp.IsValidActivationInfo == true || accApp.ToolTipText != Configuration.TOOLTIP_INVALID_ACT_CODE )
			{
				throw new Exception( "Expected Advanced Retail's typed activation code to be refused and kept" );
			}
		}

		[NUnit.Framework.Test]
		public void UpgradeCannotBeRemovedTest()
		{
			string strExpectedErrMsg = Configuration.CANNOT_EMPTY_ACTCODE_NUMUSES +
									"Property Management\n" +
									Configuration.SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL;

			// Property Management cannot be removed; the user empties its code on an upgrade.
			_configuration = Configuration.DeSerialize( _validationTestTUO );
			// Index 1 must be marked CannotBeRemoved in the file, since only such apps get
			// Original values captured by DeSerialize and restored on upgrade.
			AccountingApp accApp = (AccountingApp) _configuration.AccountingApps[1];
			accApp.ActivationCode = "";
			accApp.NumUses = "";

			string strErrMsg;
			// True as the third argument runs the upgrade pass, which restores the values captured
			// at load and returns the cannot-empty message before any code is checked.
			bool bValidation = _configuration.ValidateActivationInfo( out strErrMsg, false, true );
			if ( bValidation == true || strErrMsg != strExpectedErrMsg )
			{
				throw new Exception( string.Format( "Expected error message:\n{0}\nWe got:\n{1}", strExpectedErrMsg, strErrMsg ) );
			}
			if ( accApp.ActivationCode != "PM-4821-7730" || accApp.NumUses != "3" )
			{
				throw new Exception( "Expected the original activation code and number of uses to be restored" );
			}
		}

		[NUnit.Framework.Test]
		public void IsValidAppToInstallTestFail()
		{
			// Each call adds a listener to the process-wide Trace listeners; RemoveTraceListener
			// closes and removes it after the test.
			AddTraceListener( _IsInstalledTestFailTrace );

			_configuration = Configuration.DeSerialize( _IsInstalledTestFail );
			bool result;
			foreach ( AccountingApp accApp in _configuration.AccountingApps )
			{
				// IsValidAppToInstall returns true at once for an app with AlwaysInstall set to 1,
				// so no app in this file may have it.
				result = _configuration.IsValidAppToInstall( accApp );
				Trace.WriteLine( string.Format( "IsValidAppToInstallTestFail returned {0} for application {1}.", result, accApp.FullAppName ) );

				if ( result == true )
				{
					throw new Exception( string.Format(
						"IsValidAppToInstallTestFail: unexpected IsValidAppToInstall return value for application '{0}'.",
						accApp.FullAppName ) );
				}
			}

			Trace.Flush();
		}

		[NUnit.Framework.Test]
		public void IsValidAppToInstallTestSuccess()
		{
			AddTraceListener( _IsInstalledTestSuccessTrace );

			_configuration = Configuration.DeSerialize( _IsInstalledTestSuccess );
			bool result;
			foreach ( AccountingApp accApp in _configuration.AccountingApps )
			{
				// An invisible app passes on its requirements: with OR, at least one required
				// screen name has a non-empty code, and an empty list fails; with AND, all do, and
				// an empty list passes. A visible app passes only on its own non-empty code.
				result = _configuration.IsValidAppToInstall( accApp );
				Trace.WriteLine( string.Format( "IsValidAppToInstallTestSuccess returned {0} for application {1}.", result, accApp.ScreenName ) );

				if ( result == false )
				{
					throw new Exception( string.Format(
						"IsValidAppToInstallTestSuccess: unexpected IsValidAppToInstall return value for application '{0}'.",
						accApp.ScreenName ) );
				}
			}

			Trace.Flush();
			// Closing Trace closes every registered listener.
			Trace.Close();
		}

		private void AddTraceListener( string filename )
		{
			// File.Create replaces any earlier trace file; the listener owns the stream and closes
			// it when the listener is closed.
			Stream os = File.Create( filename );
			TextWriterTraceListener traceListener = new TextWriterTraceListener( os, "UnitTests" );
			// The name "UnitTests" is what RemoveTraceListener uses to take this listener out
			// again.
			Trace.Listeners.Add( traceListener );
		}

		[NUnit.Framework.TearDown]
		public void RemoveTraceListener()
		{
			// Closes the listener that a test added, even when the test failed, and removes it.
			Trace.Close();
			Trace.Listeners.Remove( "UnitTests" );
		}

		private void CompareFiles( string file1, string file2 ) 
		{
			string line1, line2;  
			using StreamReader sr1 = new StreamReader( file1 ); 
			using StreamReader sr2 = new StreamReader( file2 ); 

			// Both files are read line by line until both end; a file that ends before the other
			// fails too.
			do
			{
				// ReadLine returns null at the end of a file, so a file that ends first yields
				// null against the other's text.
				line1 = sr1.ReadLine();
				line2 = sr2.ReadLine();
				if (line1 != line2)      
				{        
					throw new Exception(string.Format("{0} and {1} are NOT the same!",file1,file2));
				}      
			}
			while ( line1 != null );
			sr1.Close(); 
			sr2.Close(); 

		}

		[NUnit.Framework.Test]
		public void MiscProductDataObjectsSerializationTest()
		{
			MiscProductInfo MiscProducts = MiscProductInfo.DeSerialize( _MiscProductsBaseline );

			// Overwrites the output file on every run, and the comparison then needs the baseline
			// to be in exactly the form the serializer writes.
			MiscProducts.Serialize( _MiscProductsUnitTest  ); 

			CompareFiles(_MiscProductsBaseline,_MiscProductsUnitTest);
		}

	}
}
