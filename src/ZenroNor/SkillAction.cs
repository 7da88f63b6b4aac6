namespace ZenroNor
{
    // 技能动作,分为瞬间动作和持续一段时间的动作
    public class SkillAction : DBObjectRuntime
    {
        /// <summary>
        /// Loaded from the action data; not used inside this class.
        /// </summary>
        public int RSMState { get; private set; }
        public float Timer { get; private set; }
        public float Duration { get; private set; }
        public Skill Owner { get; private set; }

        protected override void SuperCreate()
        {
            base.SuperCreate();

            Duration = GetVariable<float>("Duration");

            RSMState = GetVariable<int>("RSMState");
        }

        protected virtual void OnStart() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnComplete() { }

        public void SetOwner(Skill owner) { Owner = owner; }

        public void Start() 
        {
            Timer = 0;
            OnStart();
        }
        public void Update(float deltaTime) 
        {
            // The timer stops advancing once it reaches Duration, so OnUpdate never runs after
            // that, and OnComplete runs on the update that reaches it; a Duration of 0 completes
            // at once.
            if(Timer < Duration)
            {
                Timer += deltaTime;
                OnUpdate();
                if(Timer >= Duration)
                {
                    OnComplete();
                }
            }
        }
        public bool CheckComplete() { return Timer >= Duration; }
    }
}
