/*
 * Static helpers with no shared state that convert Unix timestamps to device-local time, build
 * display strings and hash bytes to a hex digest.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class ComFunc{
	/// <summary>
	/// UNIXTimestamp変換（UTCに変換後デバイスの送れに合わせて変換）
	/// </summary>
	/// <returns>The timestamp2_ DateTime.</returns>
	/// <param name="timestamp">Timestamp.</param>
	public static System.DateTime UnixTimestamp2DateTime(long timestamp){
		System.DateTime aDate = new System.DateTime(1970,1,1,0,0,0);
		// Local time minus UTC gives the device's current offset. On a device at UTC+9, a
		// timestamp of 3600 gives the epoch plus 10 hours. The offset is the one in force now, not
		// at that timestamp.
		System.TimeSpan aAdd = System.DateTime.Now-System.DateTime.UtcNow;
		System.DateTime aReturnDate = aDate.AddSeconds(timestamp)+aAdd;
		return aReturnDate;
	}

	public static string GetCardNumText(int cardNum,int maxNum){
		// A count at or above the maximum is wrapped in a red rich-text color tag. For example, 30
		// and 30 gives the tagged 30 followed by " / 30".
		string text = cardNum>=maxNum?"<color=#ff2828ff>"+cardNum.ToString()+"</color>":cardNum.ToString();
		text += " / "+maxNum.ToString();
		return text;
	}	
	
	/// <summary>
	/// UNIXTimestampをローカル時間のDateTimeに変換
	/// </summary>
	/// <returns>The timestamp2_ datetime.</returns>
	/// <param name="timestamp">Timestamp.</param>
	public static System.DateTime UnixTimestamp2Datetime(long timestamp){
		System.DateTime aDate = new System.DateTime(1970,1,1,0,0,0);
		// Same computation as UnixTimestamp2DateTime.
		System.TimeSpan aAdd = System.DateTime.Now-System.DateTime.UtcNow;
		System.DateTime aReturnDate = aDate.AddSeconds(timestamp)+aAdd;
		return aReturnDate;
	}

	/// <summary>
	/// x分前 x時間前 x日前で日時を返す
	/// </summary>
	/// <returns>The last date string.</returns>
	/// <param name="date">Date.</param>
	public static string GetLastDateString(long date){
		System.DateTime aDate = UnixTimestamp2Datetime(date);
		System.TimeSpan aTs = System.DateTime.Now-aDate;
		string aReturnStr = string.Empty;
		// Each unit is truncated from the one below it, and the largest nonzero unit wins. For
		// example, 1500 minutes is 25 hours, which is 1 day, so the label is 1 with 日前. A future
		// time falls through to a negative minute count.
		int tmp = (int)aTs.TotalMinutes;
		int tmp_2 = tmp/60;
		int tmp_3 = tmp_2/24;
		int tmp_4 = tmp_3/365;
		if(tmp_4>0){
			aReturnStr = tmp_4.ToString()+"年前";
		}else if(tmp_3>0){
			aReturnStr = tmp_3.ToString()+"日前";
		}else if(tmp_2>0){
			aReturnStr = tmp_2.ToString()+"時間前";
		}else{
			aReturnStr = tmp.ToString()+"分前";
		}
		return aReturnStr;
	}

	/// <summary>
	/// MD5ハッシュにより作業済みファイルチェック
	/// </summary>
	/// <returns>The md check sum.</returns>
	/// <param name="bytes">Bytes.</param>
	public static string GetMDCheckSum(byte[] bytes){
		MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] hashBytes = cryptoServiceProvider.ComputeHash(bytes);
		
		// Byte配列を16進数2桁に変換
		StringBuilder result = new StringBuilder();
		foreach (byte hashByte in hashBytes)
		{
			// Each byte is written as two lowercase hex digits, so the 16-byte MD5 digest becomes
			// 32 characters.
			result.Append(hashByte.ToString("x2"));
		}
		
		return result.ToString();
	}
}
