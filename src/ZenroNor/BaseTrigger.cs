/*
 * Configured trigger that reacts to one named event from its source. When that event arrives it
 * rolls its probability, checks its conditions and then runs its handler list either at once or
 * after EventTime. Settings are read from config in SuperCreate. SetSource must be called before
 * events arrive, since conditions and handlers reach the source.
 */
namespace ZenroNor
{
// 觸發器的基礎類型
public abstract class BaseTrigger : DBObjectRuntime , IxneNo.Core.IAgent
{
	protected Numberial                                       mProbability;
	//
	public    IxneNo.Core.ITriggerSource                      Source {get;private set;}
	public    eTriggerEventName                               EventName {get;private set;}
	public    float                                           EventTime {get;private set;}
	public    int                                             RepeatCount {get;private set;}
	public    int                                             RepeatInterval {get;private set;}
	public    IxneNo.Core.FastArray<Condition >               Conditions {get;private set;}
	public    IxneNo.Core.FastArray<TriggerHandler >          Handlers {get;private set;}
	public    object                                          EventArgs {get;private set;}
	//
	public BaseTrigger()
	{
		Conditions          = new IxneNo.Core.FastArray<Condition >(1);
		Handlers            = new IxneNo.Core.FastArray<TriggerHandler >(1);
	}
	/// <summary>
	/// Each setting falls back to the given default when absent; for example, EventTime 0 makes
	/// handlers run immediately.
	/// </summary>
	protected override void SuperCreate() {
		base.SuperCreate();
		//
		EventName           = GetVariable<eTriggerEventName>("EventName",eTriggerEventName.None);
		EventTime           = GetVariable<float>("EventTime",0);
		RepeatCount         = GetVariable<int>("RepeatCount",0);
		RepeatInterval      = GetVariable<int>("RepeatInterval",0);
		mProbability        = GetVariable<Numberial>("Probability",default(Numberial));
		FillFastDBArray<TriggerHandler >("Handlers",Handlers);
		IxneNo.Core.Singleton<DBManager>.Instance.GetConditions(GetVariable<IxneNo.Core.FastArray<DBObject >>("Conditions",null),Conditions);
	}
	public void SetSource(IxneNo.Core.ITriggerSource source)
	{
		Source              = source;
	}
	public ConditionParameter GetParameter(int id) { return Source.GetTriggerParameter(id); }
	protected bool CheckConditions()
	{
		return Condition.CheckConditions(Conditions , this );
	}
	// 機率判斷
	protected virtual bool CheckProbability()
	{
		return IxneNo.Core.GRandom.Next < mProbability.Value;
	}
	protected virtual void StartCoolDown(){}
	public void HandleTriggerEvent(eTriggerEventName eventName , object args)
	{
		if(eventName == EventName)
		{
			EventArgs           = args;
			// Args are stored before the checks so conditions can read them through the source.
			// The probability roll comes first, so conditions are not evaluated when it fails.
			if(CheckProbability() && CheckConditions())
			{
				StartCoolDown();
				// Delays of 0.01 or less, such as 0.005, run immediately. A delayed run reads
				// EventArgs when it fires, so a later matching event in between replaces the args
				// it sees.
				if(EventTime > 0.01f)
				{
					DelayRunHandlers();
				}
				else
				{
					RunHandlers(0);
				}
			}
		}
	}
	protected virtual void DelayRunHandlers()
	{
		IxneNo.Core.GContext.I.AddDelayCall(RunHandlers,EventTime);
	}
	/// <summary>
	/// The float argument is not read. Each handler is re-initialised with the current source,
	/// event and args right before it runs, in list order.
	/// </summary>
	protected void RunHandlers(float delayTime)
	{
		var handlers        = Handlers;
		var count           = handlers.Count;
		if(count > 0)
		{
			for(var i = 0;i < count;i ++)
			{
				var handler     = handlers[i];
				handler.Init(Source , EventName , EventArgs);
				handler.Run();
			}
		}
	}
}
}
