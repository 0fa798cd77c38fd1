/*
 * Runs Unity's connectivity test, sets Network.useNat from the result and returns the status to
 * the caller.
 */
using UnityEngine;

public class ConnTester
{
	bool doneProbingPublicIP = false;

	ConnectionTesterStatus natCapable;
	
	public ConnTester()
	{
		doneProbingPublicIP = false;
	}
	
	public ConnectionTesterStatus ConnectionTests()
	{
		natCapable = Network.TestConnection();

		// Error and Undetermined come back as they are and leave Network.useNat untouched.
		if (natCapable == ConnectionTesterStatus.Error || natCapable == ConnectionTesterStatus.Undetermined)
		{
			return natCapable;
		}
	
		switch (natCapable)
		{
			case ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
				Network.useNat = false;
				break;
			case ConnectionTesterStatus.PrivateIPHasNATPunchThrough:
				Network.useNat = true;
				break;
			case ConnectionTesterStatus.PublicIPIsConnectable:
				Network.useNat = false;
				break;
			case ConnectionTesterStatus.PublicIPPortBlocked:
				Network.useNat = false;
				
				// A blocked public port triggers one NAT-mode test per instance, and that test's
				// result replaces the returned status.
				if (doneProbingPublicIP == false)
				{
					natCapable = Network.TestConnectionNAT();
					doneProbingPublicIP = true;
					break;
				}
				break;
			case ConnectionTesterStatus.PublicIPNoServerStarted:
				Network.useNat = false;
				break;
		}
		return natCapable;
	}
}
