/// <summary>
/// The action_type_id whose type icon carries the attack range suffix (type_02_1..3).
/// </summary>
public enum CARD_TYPE
{
	NEAR = 2,
};
