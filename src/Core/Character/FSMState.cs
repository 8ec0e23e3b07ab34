namespace Core.Character
{
    /// <summary>
    /// One state of an entity's state machine: Enter when the machine switches to it, Execute every
    /// frame while it is current, Exit when the machine leaves it.
    /// </summary>
    public abstract class FSMState<TEntity, TState>
    {
        protected TEntity entity;

        public abstract TState StateID { get; }

        public void Init(TEntity owner)
        {
            entity = owner;
        }

        public abstract void Enter();

        public abstract void Execute();

        public abstract void Exit();
    }
}
