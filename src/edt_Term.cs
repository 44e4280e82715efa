/// <summary>
/// Only the gift kinds are here (PresentIcon). The values are the present box's item_type, whose
/// icons PresentNode draws the same way: 1 card, 2 money, 4 Common_7, 5 Common_26, 6 level-cap
/// item, 7 point_icon.
/// </summary>
public static class edt_Term
{
	public static class ArcListServer
	{
		public static class GiftData
		{
			public enum eGiftType
			{
				card = 1,
				money = 2,
				levelcapMaterialItem1 = 4,
				levelcapAddItem = 5,
				levelcapItem = 6,
				pointIcon = 7,
			};
		}
	}
}
