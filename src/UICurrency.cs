using UnityEngine;

/// <summary>
/// One amount of the currency bar.
/// </summary>
public class UICurrency : MonoBehaviour {

	public		UILabel					lblCount;

	void						OnDestroy					()								{
		lblCount							= null;
	}

	/// <summary>
	/// Large amounts are grouped with commas ("12,345"); small counts such as shoes can be shown bare.
	/// </summary>
	public		void			Init						(long count_p, bool isCountOnly_p = false)	{
		lblCount.text						= isCountOnly_p ? count_p.ToString() : Util.GetCommaString(count_p);
	}
}
