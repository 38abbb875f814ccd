/*
 * Provides executor subclasses that share the base Executor behaviour and differ only in the
 * ExecutionDone reason they record. The state machine goes straight to the base constructor. The
 * phase that gets reported is chosen by which class the caller instantiates: Initialize,
 * PreSingleShot, SingleShot, or none.
 */
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using WorkflowActivities;
using ActivitiesExecutor;


namespace StateMachineHandler
{
    public class WorkflowExecutor : ActivitiesExecutor.Executor
    {          
        public WorkflowExecutor(ActivitiesExecutor.StateMachine stateMachine)
            : base(stateMachine)
        {
                      
        }


        /// <summary>
        /// Empty body, so a plain WorkflowExecutor records no reason and ExecutionDone keeps
        /// whatever value it already held.
        /// </summary>
        protected override  void SetExecutionDoneReason() {

        }

    }

    public class WorkflowInitializeExecutor : WorkflowExecutor
    {
        public WorkflowInitializeExecutor(ActivitiesExecutor.StateMachine stateMachine)
            : base(stateMachine)      
        {                    
        }


        /// <summary>
        /// Marks a completed run as the Initialize phase.
        /// </summary>
        protected override  void SetExecutionDoneReason() {
            ExecutionDone = ActivitiesExecutor.ExecutionDone.Initialize;
        }
    }

    public class WorkflowPreSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowPreSingleShotExecutor(ActivitiesExecutor.StateMachine stateMachine)
            : base(stateMachine)      
        {     
            
        }


        /// <summary>
        /// Marks a completed run as the PreSingleShot phase.
        /// </summary>
        protected override  void SetExecutionDoneReason() {
            ExecutionDone = ActivitiesExecutor.ExecutionDone.PreSingleShot;
        }

    }

    public class WorkflowSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowSingleShotExecutor(ActivitiesExecutor.StateMachine stateMachine)
            : base(stateMachine)      
        {                       
        }


        /// <summary>
        /// Marks a completed run as the SingleShot phase.
        /// </summary>
        protected override  void SetExecutionDoneReason() {
            ExecutionDone = ActivitiesExecutor.ExecutionDone.SingleShot;
        }
    }


   

}
