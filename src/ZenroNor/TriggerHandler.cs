/*
 * Base action run by a trigger: it holds the source, event and args given by Init, which the
 * trigger calls just before each Run.
 */
namespace ZenroNor
{
public abstract class TriggerHandler : DBObjectRuntime 
{
	public object                 TriggerArgs  {get;private set;}
    public eTriggerEventName      TriggerEvent  {get;private set;}
    public IxneNo.Core.ITriggerSource                TriggerSource {get;private set;}
    public void Init( IxneNo.Core.ITriggerSource triggerSource , eTriggerEventName eventName,object args)
    {
        //
        TriggerSource        = triggerSource;
        TriggerEvent         = eventName;
        TriggerArgs          = args;
    }
	public virtual void Run(){}
}
}
