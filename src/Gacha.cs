/*
 * Plain data holders for draw definitions and draw-panel setup; each constructor copies its
 * arguments into public fields with no checks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One draw definition: a GachaKind and a count it needs, plus cardNum, a title and a description,
/// all stored as given.
/// </summary>
public class GachaData
{
    public int id;
    public int needCount;
    public int cardNum;
    public GachaKind needType;
	public string title;
	public string description;

	/// <summary>
	/// The arguments come in a different order from the field declarations (needType before
	/// needCount), so callers must pass them in this order.
	/// </summary>
	public GachaData(int id, GachaKind needType, int needCount, int cardNum, string title, string description)
    {
        this.id = id;
        this.needType = needType;
        this.needCount = needCount;
        this.cardNum = cardNum;
		this.title = title;
		this.description = description;
    }
}

public class GachaPanelData
{
    public int coinOnceID;
    public int coinMultiGachaID;
    public int pointOnceID;
    public int pointMultiID;
    public GachaPanelType panelType;
    public string coinMessage;
    public Dictionary<string, object> coinBanner;
    public Dictionary<string, object> pointBanner;

    /// <summary>
    /// panelType comes first here although it is declared fifth. The two banner dictionaries are
    /// stored by reference, so later changes the caller makes to them show through.
    /// </summary>
    public GachaPanelData(GachaPanelType panelType, int coinOnceID, int coinMultiGachaID, int pointOnceID, int pointMultiID, string coinMessage, Dictionary<string, object> coinBanner, Dictionary<string, object> pointBanner)
    {
        this.coinOnceID = coinOnceID;
        this.coinMultiGachaID = coinMultiGachaID;
        this.pointOnceID = pointOnceID;
        this.pointMultiID = pointMultiID;
        this.panelType = panelType;
        this.coinMessage = coinMessage;
        this.coinBanner = coinBanner;
        this.pointBanner = pointBanner;
    }
}
