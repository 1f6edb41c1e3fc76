/*
 * Answers questions about the prop in the right hand through its PropRoot: whether one is held,
 * the prop as a PropExtend, its kind (None when the hand is empty), and lets it drop.
 */
using UnityEngine;
using RootMotion.Dynamics;

namespace MyAsset
{
	/// <summary>
	/// 右手のPropの管理
	/// </summary>
	public class PropManager : MonoBehaviour
	{
		//右手のPropRoot
		[SerializeField]
		PropRoot m_propRootRight;

		public bool isHavingProp {
			get { return m_propRootRight.currentProp != null; }
		}

		public PropExtend GetHavingProp ()
		{
			return m_propRootRight.currentProp as PropExtend;
		}

		public PropExtend.PropKind GetHavingPropKind ()
		{
			return isHavingProp ? GetHavingProp ().propKind : PropExtend.PropKind.None;
		}

		//持っているPropを落とす
		public void UnEquip ()
		{
			m_propRootRight.DropImmediate ();
		}
	}
}
