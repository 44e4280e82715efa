/*
 * Keeps one PurchasingWork alive across scene loads; on Awake it adds an AppPurchasing component
 * to its GameObject and exposes it statically.
 */
using UnityEngine;

public class PurchasingWork : SingletonMonoBehaviour< PurchasingWork > {

	private AppPurchasing	m_AppPurchasing;

	void Awake ()
	{
		if (this != Instance)
		{
			Destroy (this);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		m_AppPurchasing		= base.gameObject.AddComponent<AppPurchasing>();
	}

	// アプリパーチェス
	public static AppPurchasing AppPurchasing {
		get { return Instance.m_AppPurchasing;		}
	}
		
}
