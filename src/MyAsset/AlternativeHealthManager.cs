/*
 * Passes ApplyDamage messages received on this object on to a HealthManager, so damage sent by
 * SendMessage reaches it.
 */
using UnityEngine;
using Ungamed.Dismember;

namespace MyAsset
{
	public class AlternativeHealthManager : MonoBehaviour {
        public HealthManager healthMgr;

        void Start ()
        {
        }
  
        void Update ()
        {
	    }

        public void ApplyDamage(object[] param)
        {
            healthMgr.ApplyDamage(param);
        }
    }
}
