/*
 * Base for plain commands that can be executed and undone.
 */
namespace Core.Commands {

    public abstract class Command : ICommand {

        public abstract void Execute();

        public abstract void Undo();
    }
}
