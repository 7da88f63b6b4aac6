/*
 * State in a layered state machine: it loads its outgoing transitions from config, tracks time
 * since entry while active and checks transitions against the layer's context. Init must set the
 * layer before Layer, Context or transition checks are used. Enter, Update and Exit act only in
 * the matching activity state and call the matching hook.
 */
namespace ZenroNor
{
public class StateMachineState : DBObjectRuntime {
	protected StateMachineLayer       mLayer      ;
	//
	public    int                     Layer {get{return mLayer.Index;}}
	public    bool                     Active {get;private set;}
	public    float                    CurTime {get;private set;}
	public    float                    TransitionDuration {get;private set;}
	public    IxneNo.Core.IAgentContext          Context{get{return mLayer.Context;}}
	//
	#region Data 数据部分
	protected IxneNo.Core.FastArray<StateMachineTransition >       mTransitions         = new IxneNo.Core.FastArray<StateMachineTransition >(1);
	protected override void SuperCreate() {
		base.SuperCreate();
		//
		FillFastDBArray<StateMachineTransition >("Transitions",mTransitions);
	}
	#endregion

	#region Logic 逻辑部分
	protected virtual void OnEnter(IxneNo.Core.IStateMachineTransition transition){}//进入动作
	protected virtual void OnUpdate(float deltaTime){}//更新动作
	protected virtual void OnExit(IxneNo.Core.IStateMachineTransition transition){}//退出动作
	public void     Init(StateMachineLayer layer){
		mLayer       = layer ;
	}
	/// <summary>
	/// Ignored while already active. Otherwise time restarts at 0, and the duration comes from the
	/// transition, or is 0 for a null one.
	/// </summary>
	public void     Enter( IxneNo.Core.IStateMachineTransition transition)						
	{
		if(!Active)
		{
			Active = true;
			CurTime = 0;
			TransitionDuration = transition!=null?transition.Duration:0;
			OnEnter(transition);
		}
	}
	public void     Update(float deltaTime ){
		if(Active)
		{
			CurTime += deltaTime;
			OnUpdate(deltaTime);
		}
	}
	public void     Exit( IxneNo.Core.IStateMachineTransition transition)
	{
		if(Active)
		{
			OnExit(transition);
			Active = false;
		}
	}

	bool CheckTransition(IxneNo.Core.IStateMachineTransition transition)
	{
		return Condition.CheckConditions(transition.Conditions,Context );
	}
    /// <summary>
    /// Returns the first transition in list order whose conditions pass. A transition is skipped
    /// while 0 &lt;= curTime &lt; ExitTime; for example, ExitTime 1.5 skips it at 1.0 but checks it
    /// at 2.0. A negative curTime checks all of them.
    /// </summary>
    public IxneNo.Core.IStateMachineTransition CheckTransitions(float curTime)
    {
		var transitions           = mTransitions;
		var count                 = transitions.Count;
		//
        if (count > 0)
		{
            for (int i = 0; i < count; ++i)
			{
				var transition        = transitions[i];
				//
				if(curTime >= 0 && curTime < transition.ExitTime)continue;
				// 判断是否满足条件
				if (CheckTransition(transition))
					return transition;
			}
		}
        return null;
	}
	#endregion
}
}
