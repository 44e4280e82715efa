/*
 * Reads a JSON response into NewsData with LitJson. The empty defaults keep text and link readable
 * before any response arrives.
 */
using UnityEngine;
using MiniMessagePack;
using LitJson;

public class WWW_News : WWW_Wrapper 
{
	public NewsData m_NewsData;

	public WWW_News():base() 
	{
		m_NewsData = new NewsData();	
	}
	
	protected override bool Success() 
	{
		m_NewsData = JsonMapper.ToObject<NewsData>(m_www.text);
		return true;
	}

	protected override void Faild() 
	{
	}
	protected override void TimeOut() 
	{
	}

	public class NewsData{
		public string text = string.Empty;
		public string link_url = string.Empty;
	}

}
