using UnityEngine;

public class TutoMng : MonoBehaviour {
	/// <summary> タイプ </summary> 
	private enum TYPE{
		/// <summary>
		/// ADV is 0 and SUMPLE_ADV is 1 by declaration order.
		/// </summary>
		ADV,
		SUMPLE_ADV,
	}
}
