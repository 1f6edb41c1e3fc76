/*
 * Tracks a blood level that picks which decal texture every listed renderer shows. Knockouts raise
 * it on every third one, and a one-second timer lowers it by one after 30 seconds without a
 * knockout, then again every further 30 seconds. The level stays between 0 and the last texture
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using UnityEngine.Events;
using BehaviorDesigner.Runtime;
using RootMotion;
using RootMotion.Dynamics;
using Ungamed.Dismember;

namespace MyAsset
{
	public class BloodDecalManager : MonoBehaviour {
		public int consecutiveKoCount;
	    public int bloodLevel;
	    public Renderer[] renderers;
	    public Texture[] texBlood;
	    [SerializeField]private float m_currentPastTime;
		[SerializeField]private float m_bloodLvDownInterval = 30f;
	    // Use this for initialization
	    void Start ()
	    {
			bloodLevel = 0;
			StartCoroutine(Timer());
	    }
	    
	    // Update is called once per frame
	    void Update ()
	    {
			for(int i=0;i<renderers.Length;++i)
	    	{
		         // Reapplied every frame so renderers follow bloodLevel without any other call;
		         // texBlood needs at least one entry.
		         renderers[i].material.SetTexture("_DecalTex",texBlood[bloodLevel]);
	    	}
	    }
		private IEnumerator Timer()
	    {
			while(true){
				if(m_bloodLvDownInterval <= m_currentPastTime )
				{
					m_currentPastTime = 0f;
					DecreaseBloodLevel();
				}
				m_currentPastTime+=1.0f;
				yield return new WaitForSeconds(1f);
			}
	    }
		public void IncreaseConsecutiveKoCount()
		{
			consecutiveKoCount++;
			IncreaseBloodLevel();
			// Restarts the decay countdown so a knockout delays the next level drop by a full
			// interval.
			m_currentPastTime = 0f;
		}
		public void IncreaseBloodLevel()
		{
			// Example: as consecutiveKoCount reaches 1, 2, 3 the level rises only at 3, then again
			// at 6; the count is not reset here.
			if(consecutiveKoCount%3 == 0){
				bloodLevel++;
				if(texBlood.Length <= bloodLevel){
					bloodLevel = texBlood.Length - 1;
				}
			}
		}
		public void DecreaseBloodLevel()
		{
			bloodLevel--;	
			if(bloodLevel <= 0)
			{
				bloodLevel = 0;
			}
		}
	}
}
