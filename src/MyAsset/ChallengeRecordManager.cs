/*
 * Keeps challenge progress in PlayerPrefs: knockout counters per enemy kind and per vehicle, plus
 * one-time flags for getting in a car or train and going to school. Every person knockout also
 * raises the Anyone counter, and ChallengeManager reads the values back through the Get and IsDone
 * methods.
 */
using UnityEngine;
using RootMotion;

namespace MyAsset
{
	public class ChallengeRecordManager : Singleton<ChallengeRecordManager> {
		public enum howKoType
		{
			Car,
			Train,
		}
		public enum koCountType
		{
			Anyone,
			Student,
			Zombie,
			Goblin,
			Mutant,
			Ginji,
			Genzo,
		}
		/// <summary>
		/// Keys are the prefix plus the enum name, for example GetIn_Car or KoCount_Train.
		/// </summary>
		const string GET_IN = "GetIn_" ;//use GetInKind enum
		const string GO_TO = "GoTo_" ;//use GoToKind enum
		const string KO_COUNT = "KoCount_"; //use koCountType
		// Use this for initialization
		void Start () {	
		}
		
		// Update is called once per frame
		void Update () {
		}
		public int GetKoCount(koCountType type){
			return PlayerPrefs.GetInt(KO_COUNT+type.ToString());
		}
		public int GetKoCountPerKind(howKoType type){
			return PlayerPrefs.GetInt(KO_COUNT+type.ToString());
		}
		private void SaveKoCountIncrement(koCountType type){
			// Read-modify-write: a key never written reads as 0, so the first knockout stores 1.
			PlayerPrefs.SetInt(KO_COUNT + type.ToString(),  GetKoCount(type) +1);
		}
		private void SaveKoCountIncrementPerKind(howKoType type){
			PlayerPrefs.SetInt(KO_COUNT + type.ToString(),  GetKoCountPerKind(type) +1);
		}
		public void SaveCountIncrementAnyone(){
			SaveKoCountIncrement(koCountType.Anyone);
		}
		public void KnockOutStudent(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Student);	
		}
		public void KnockOutZombie(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Zombie);	
		}
		public void KnockOutGoblin(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Goblin);	
		}
		public void KnockOutMutant(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Mutant);	
		}
		public void KnockOutGinzi(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Ginji);	
		}
		public void KnockOutGenzo(){
			SaveCountIncrementAnyone();
			SaveKoCountIncrement(koCountType.Genzo);
		}
		/// <summary>
		/// Vehicle knockouts raise only their own counter, not Anyone or any enemy kind.
		/// </summary>
		public void KnockOutByCar(){
			SaveKoCountIncrementPerKind(howKoType.Car);
		}
		public void KnockOutByTrain(){
			SaveKoCountIncrementPerKind(howKoType.Train);
		}
		
		public enum GoToKind{
			School,
		}
		public enum GetInKind{
			Car,
			Train,
		}

		/// <summary>
		/// A flag counts as done only when stored as exactly 1; a missing key reads as 0.
		/// </summary>
		public bool IsDoneGoToSchool(){
			return PlayerPrefs.GetInt( GO_TO + GoToKind.School.ToString() ) == 1;
		}

		public bool IsDoneGetInCar(){
			return PlayerPrefs.GetInt( GET_IN + GetInKind.Car.ToString() ) == 1;
		}
		public bool IsDoneGetInTrain(){
			return PlayerPrefs.GetInt( GET_IN + GetInKind.Train.ToString() ) == 1;
		}
		/// <summary>
		/// Flags are only ever set to 1 here, so once done an action stays done.
		/// </summary>
		public void DoneGoToSchool(){
			PlayerPrefs.SetInt(GO_TO + GoToKind.School.ToString(),1);
		}
		public void DoneGetInTrain(){
			PlayerPrefs.SetInt(GET_IN + GetInKind.Train.ToString(),1);
		}
		public void DoneGetInCar(){
			PlayerPrefs.SetInt(GET_IN + GetInKind.Car.ToString(),1);
		}
	}
}
