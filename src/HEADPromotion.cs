/*
 * Fetches a promotion config as JSON, then hands its image as a Texture2D, plus a bundle id and
 * link, to one callback supplied by the caller. GetAppConfig stores the callback and starts
 * LoadRemoteConfig. That coroutine picks a language suffix, downloads and parses the config, and
 * derives a cache file name from the MD5 of the image URL. A cached PNG under persistentDataPath
 * is used when present; otherwise LoadRemoteImage downloads, saves and returns the image. Every
 * failure path reports "failed" with null values.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class HEADPromotion : HESingleton<HEADPromotion>
{
	private Action<string , string , string , Texture2D > m_Delegate;


	public void GetAppConfig(Action<string,string,string,Texture2D> callback)
	{
		// Only one callback is kept. A second call before the first finishes replaces it for both
		// coroutines.
		m_Delegate = callback;
		StartCoroutine(LoadRemoteConfig());
	}

	// load remote config 
	private IEnumerator LoadRemoteConfig()
	{
		// Only Traditional Chinese gets its own suffix; every other language uses en-US.
		string lan = "en-US";
		
		if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			lan = "zh-TW";	
		}
		
		var w = new WWW ("http://promotion.example/promotion.php?bundleId=com.example.MosquitoMustDie_" + lan);
		yield return w;
		if (!w.isDone || !string.IsNullOrEmpty(w.error)) {

			Debug.Log("LoadRemoteConfig--->download failed");
			m_Delegate("failed", null , null , null );
			yield break ;
		}
		
		if (w.text.Trim().Length <= 0) {
			
			m_Delegate("failed" , null , null , null );
			yield break;
		}
	
		var ht = MiniJSON.jsonDecode (w.text) as Hashtable;
		// Only ImageUrl is checked, so LinkUrl and bundleId may be null in the success callback.
		if (ht == null || !(ht["ImageUrl"] is string)) {
			m_Delegate("failed" , null , null , null );
			yield break;
		}

		string linkUrl = ht["LinkUrl"] as string;

		string imageUrl = ht["ImageUrl"] as string;

		string bundleId = ht["bundleId"] as string;

			MD5 md5 = new MD5CryptoServiceProvider(); 
			byte[] result = md5.ComputeHash(Encoding.UTF8.GetBytes(imageUrl));   
			string fileMD5 = string.Empty;
			// Each byte is written in hex without padding: 0x0A gives "a" and 0xAB gives "ab", so
			// names vary in length.
			foreach (byte b in result) {
				fileMD5 += Convert.ToString(b, 16);
			}
			
			string imageName = fileMD5;
			
		string filePath = Path.Combine(Application.persistentDataPath,imageName + ".png");

		Debug.Log("LoadRemoteConfig--->filePath is" + filePath);

		Debug.Log("LoadRemoteConfig--->linkUrl is " + linkUrl + " imageUrl is " + imageUrl + " bundleId is " + bundleId);

		//try load from local first
		if (File.Exists(filePath)) {
			
			Debug.Log("LoadRemoteConfig--->System.IO.File.Exists ");
			byte[] fileData = File.ReadAllBytes(filePath);
			// The 0 by 0 size does not matter, because LoadImage resizes the texture to the
			// decoded image.
			Texture2D texture2D = new Texture2D(0,0);
			texture2D.LoadImage(fileData);

			m_Delegate("success" , bundleId , linkUrl , texture2D);
			
		}else{
			
			StartCoroutine(LoadRemoteImage(imageUrl , bundleId , linkUrl , filePath));
		}
	}
	
	private IEnumerator LoadRemoteImage(string imageUrl , string bundleId , string linkUrl , string filePath)
	{
		Debug.Log("LoadRemoteImage--->begin download");
		var w = new WWW (imageUrl);
		yield return w;
		
		if (!w.isDone || !string.IsNullOrEmpty(w.error)) {
			
			Debug.Log("LoadRemoteImage--->download failed");
			m_Delegate("failed", null , null , null );
			yield break;
		}
		
		Texture2D texture2D = w.texture;
		// The image is re-encoded as PNG before caching, matching the .png file name whatever
		// format the server sent.
		byte[] pngData = texture2D.EncodeToPNG();
		File.WriteAllBytes(filePath,pngData);
		
		m_Delegate("success" , bundleId , linkUrl , texture2D);
	}
}
