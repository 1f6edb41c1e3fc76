/*
 * Extends the holdable object with a weapon kind and a trail renderer for the swing.
 */
using UnityEngine;
using RootMotion.Dynamics;

namespace MyAsset
{
	/// <summary>
	/// 種類と軌道を持つProp
	/// </summary>
	public class PropExtend : Prop
	{
		public enum PropKind
		{
			// Propなし
			None,
			Sword1H,
			Axe1H,
			Blunt1H,
			Sword2H,
			Blunt2H,
			Axe2H,
		}

		public PropKind propKind;
		//振った時の軌道
		public TrailRenderer trailRenderer;
	}
}
