using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Person
{
    #region メモ

    #endregion
    
    #region Task

    [TaskCategory("Original Person")]
    [TaskDescription("[オリジナル] 「自分をフォロー中」かを確認します。")]
    public class IsFollower : Conditional
    {
        #region Field
		
		[Tooltip("Target object")]
        public SharedGameObject targetObject;
        
        private PersonIndividualManager m_piMgr;
        
        #endregion
        
        #region Method
        
        // The initialize method is called when the Behavior Tree first starts ONLY ONCE.
        public override void OnAwake()
        {
            // targetObject must hold a PersonIndividualManager before the tree starts. It is not
            // looked up again.
            m_piMgr = this.targetObject.Value.GetComponent<PersonIndividualManager> ();
        }
        
        public override TaskStatus OnUpdate() {

            return m_piMgr.IsFollower () ? TaskStatus.Success : TaskStatus.Failure;
        }

        #endregion
    }

    [TaskCategory("Original Person")]
    [TaskDescription("[オリジナル] 「話し中」かを確認します。")]
    public class IsTalking : Conditional
    {
        #region Field
		
		[Tooltip("Target object")]
        public SharedGameObject targetObject;
        
        private PersonIndividualManager m_piMgr;
        
        #endregion
        
        #region Method
        
        // The initialize method is called when the Behavior Tree first starts ONLY ONCE.
        public override void OnAwake()
        {
            m_piMgr = this.targetObject.Value.GetComponent<PersonIndividualManager> ();
        }
        
        public override TaskStatus OnUpdate() {

            return m_piMgr.IsTalking () ? TaskStatus.Success : TaskStatus.Failure;
        }
        
        #endregion
    }
    #endregion
}
