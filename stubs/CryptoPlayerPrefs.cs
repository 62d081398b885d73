// Replacement for CryptoPlayerPrefs: keeps ints and floats in PlayerPrefs encrypted (AES), under a
// hashed key, so the stored entry shows neither the key nor the value in plain form.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptoPlayerPrefs {
	public static int GetInt(string key) {
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue) {
		string value = Read(key);
		return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
	}

	public static void SetInt(string key, int value) {
		Write(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key, float defaultValue) {
		string value = Read(key);
		return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
	}

	public static void SetFloat(string key, float value) {
		Write(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static void Save() {
		PlayerPrefs.Save();
	}

	static byte[] Secret(string key) {
		return SHA256.HashData(Encoding.UTF8.GetBytes("CryptoPlayerPrefs/" + key));
	}

	static string StoredKey(string key) {
		return Convert.ToHexString(SHA256.HashData(Secret(key)));
	}

	static void Write(string key, string value) {
		using (Aes aes = Aes.Create()) {
			aes.Key = Secret(key);
			byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
			PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(aes.IV) + Convert.ToBase64String(data));
		}
	}

	static string Read(string key) {
		string stored = PlayerPrefs.GetString(StoredKey(key));
		if (stored == "") {
			return null;
		}
		using (Aes aes = Aes.Create()) {
			aes.Key = Secret(key);
			byte[] iv = Convert.FromBase64String(stored.Substring(0, 24));
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stored.Substring(24)), iv));
		}
	}
}
