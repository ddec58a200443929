/*
 * Per-unit send data, the wood cost and income gain set in the Inspector, which SendList and
 * SendHandler read.
 */
using UnityEngine;

public class SendSpecs : MonoBehaviour {
	[SerializeField] protected int woodCost;
	[SerializeField] protected int income;

	public int WoodCost {
		get { return woodCost; }
		set { woodCost = value;}
	}

	public int Income {
		get { return income; }
		set { income = value;}
	}
}
