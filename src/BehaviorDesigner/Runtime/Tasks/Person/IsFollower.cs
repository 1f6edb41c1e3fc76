using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Person
{
    #region メモ

    #endregion
    
    #region Task

    [TaskCategory("Original Person")]
    [TaskDescription("[オリジナル] 「自分をフォロー中」かを確認します。")]
    public class IsFollower : global::BehaviorDesigner.Runtime.Tasks.Conditional
    {
        #region Field
		
		[Tooltip("Target object")]
        public SharedGameObject targetObject;
        
        private global::PersonController m_personCtrl;
        
        #endregion
        
        #region Method
        
        // The initialize method is called when the Behavior Tree first starts ONLY ONCE.
        public override void OnAwake()
        {
            // targetObject must hold a PersonController before the tree starts. It is not looked
            // up again.
            m_personCtrl = this.targetObject.Value.GetComponent<global::PersonController> ();
        }
        
        public override TaskStatus OnUpdate() {

            return m_personCtrl.IsFollower () ? TaskStatus.Success : TaskStatus.Failure;
        }

        #endregion
    }

    [TaskCategory("Original Person")]
    [TaskDescription("[オリジナル] 「話し中」かを確認します。")]
    public class IsTalking : global::BehaviorDesigner.Runtime.Tasks.Conditional
    {
        #region Field
		
		[Tooltip("Target object")]
        public SharedGameObject targetObject;
        
        private global::PersonController m_personCtrl;
        
        #endregion
        
        #region Method
        
        // The initialize method is called when the Behavior Tree first starts ONLY ONCE.
        public override void OnAwake()
        {
            m_personCtrl = this.targetObject.Value.GetComponent<global::PersonController> ();
        }
        
        public override TaskStatus OnUpdate() {

            return m_personCtrl.IsTalking () ? TaskStatus.Success : TaskStatus.Failure;
        }
        
        #endregion
    }
    #endregion
}
