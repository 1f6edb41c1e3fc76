/*
 * Describes one costume as the names of player child objects that make it up; Equip turns all of
 * them on and UnEquip turns all of them off.
 */
using UnityEngine;

namespace MyAsset
{
		[System.Serializable]
	    public class Costume
	    {
	        public GameObject player;
	        public CostumeManager.costumeIdentify costumeId;
	        public string costumeNameJpn;
	        public string costumeNameEng;
	        public string[] objectNames;

			public void Equip()
	        {
	            for (int i = 0; i < objectNames.Length; ++i)
	            {
	                // Each name must match an object under player, because the found object is
	                // used directly.
	                player.FindDeep(objectNames[i], true).SetActive(true);
	            }
	        }
	        public void UnEquip()
	        {
	            for (int i = 0; i < objectNames.Length; ++i)
	            {
	                player.FindDeep(objectNames[i], true).SetActive(false);
	            }
	        }
	    }
}
