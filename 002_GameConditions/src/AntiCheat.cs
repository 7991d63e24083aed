using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Game-wide setup for protected saves and obscured in-memory values; call Initialize before any of
/// them are read or written.
/// </summary>
[Serializable]
public class AntiCheat : MonoBehaviour
{
	[NonSerialized]
	protected static bool initialized;

	public static void Initialize()
	{
		// Repeat calls do nothing, so keys are never swapped after values were stored with earlier
		// ones.
		if (initialized)
		{
			return;
		}
		initialized = true;
		ObscuredPrefs.preservePlayerPrefs = false;
		ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.None;
		// The lock level is assigned first so this forced init uses it.
		ObscuredPrefs.ForceLockToDeviceInit();
		ObscuredPrefs.SetNewCryptoKey("PREFS_CRYPTO_KEY_PLACEHOLDER");
		int num = 3456322;
		string aESKey = "STRING_CRYPTO_KEY_PLACEHOLDER";
		// The narrowing casts keep only the low bits of the same seed.
		ObscuredBool.SetNewCryptoKey((byte)num);
		ObscuredByte.SetNewCryptoKey((byte)num);
		ObscuredChar.SetNewCryptoKey((char)num);
		ObscuredDecimal.SetNewCryptoKey(num);
		ObscuredDouble.SetNewCryptoKey(num);
		ObscuredFloat.SetNewCryptoKey(num);
		ObscuredInt.SetNewCryptoKey(num);
		ObscuredLong.SetNewCryptoKey(num);
		ObscuredQuaternion.SetNewCryptoKey(num);
		ObscuredSByte.SetNewCryptoKey((sbyte)num);
		ObscuredShort.SetNewCryptoKey((short)num);
		ObscuredString.SetNewCryptoKey(aESKey);
		ObscuredUInt.SetNewCryptoKey((uint)num);
		ObscuredULong.SetNewCryptoKey((uint)num);
		ObscuredUShort.SetNewCryptoKey((ushort)num);
		ObscuredVector2.SetNewCryptoKey(num);
		ObscuredVector3.SetNewCryptoKey(num);
	}
}
