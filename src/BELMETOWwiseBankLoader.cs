/*
 * On each enable, copies the bank name from the bank component into the memory bank loader,
 * enables that loader and logs the name.
 */
using UnityEngine;

public class BELMETOWwiseBankLoader : MonoBehaviour {
	public AkBank WwiseAkBankScript;
	
	public AkMemBankLoader WwiseAkMemBankLoaderScript;

	void OnEnable() {
		WwiseAkMemBankLoaderScript.bankName = WwiseAkBankScript.bankName;
		WwiseAkMemBankLoaderScript.enabled = true;
		Debug.Log("Sound Bank Loader, BELMETO_ANDROID_BUILT_WITH_OBB, bank Name: " + WwiseAkBankScript.bankName);
	}
}
