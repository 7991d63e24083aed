/*
 * Sets up the ObscuredPrefs store and puts one crypto key on each Obscured value type. A static
 * flag makes sure this runs only once per process.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class AntiCheat : MonoBehaviour
{
	[NonSerialized]
	protected static bool initialized;

	public static void Initialize()
	{
		// Repeated calls return here, so keys already in use are never swapped for new ones.
		if (initialized)
		{
			return;
		}
		initialized = true;
		ObscuredPrefs.preservePlayerPrefs = false;
		ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.None;
		// The lock level is set before this forced init, so the init uses None.
		ObscuredPrefs.ForceLockToDeviceInit();
		ObscuredPrefs.SetNewCryptoKey("PREFS_CRYPTO_KEY_PLACEHOLDER");
		// This one seed keys every numeric, vector and quaternion type. The casts keep only its
		// low bits for the narrower types, and ObscuredULong receives it as a uint.
		int cryptoKeySeed = 3456322;
		string stringCryptoKey = "STRING_CRYPTO_KEY_PLACEHOLDER";
		ObscuredBool.SetNewCryptoKey((byte)cryptoKeySeed);
		ObscuredByte.SetNewCryptoKey((byte)cryptoKeySeed);
		ObscuredChar.SetNewCryptoKey((char)cryptoKeySeed);
		ObscuredDecimal.SetNewCryptoKey(cryptoKeySeed);
		ObscuredDouble.SetNewCryptoKey(cryptoKeySeed);
		ObscuredFloat.SetNewCryptoKey(cryptoKeySeed);
		ObscuredInt.SetNewCryptoKey(cryptoKeySeed);
		ObscuredLong.SetNewCryptoKey(cryptoKeySeed);
		ObscuredQuaternion.SetNewCryptoKey(cryptoKeySeed);
		ObscuredSByte.SetNewCryptoKey((sbyte)cryptoKeySeed);
		ObscuredShort.SetNewCryptoKey((short)cryptoKeySeed);
		// Strings use their own key instead of the numeric seed.
		ObscuredString.SetNewCryptoKey(stringCryptoKey);
		ObscuredUInt.SetNewCryptoKey((uint)cryptoKeySeed);
		ObscuredULong.SetNewCryptoKey((uint)cryptoKeySeed);
		ObscuredUShort.SetNewCryptoKey((ushort)cryptoKeySeed);
		ObscuredVector2.SetNewCryptoKey(cryptoKeySeed);
		ObscuredVector3.SetNewCryptoKey(cryptoKeySeed);
	}
}
