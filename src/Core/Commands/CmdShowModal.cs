using System;
using Sample.COMMAND.UI;

namespace Core.Commands
{
    /// <summary>
    /// Shows the modal view with a text and one or two buttons; a button hides it and runs its action.
    /// </summary>
    public class CmdShowModal : Command
    {
        private readonly CmdShowModalData _data;

        private CmdShowModal(CmdShowModalData data)
        {
            _data = data;
        }

        public static CmdShowModal Get(CmdShowModalData data)
        {
            return new CmdShowModal(data);
        }

        public override void Execute()
        {
            ModalViewModel.Instance.Show(_data);
        }

        public override void Undo()
        {
            ModalViewModel.Instance.Hide();
        }
    }

    /// <summary>
    /// An empty second button text means there is no second button.
    /// </summary>
    public class CmdShowModalData
    {
        public readonly string Text;
        public readonly string ButtonText;
        public readonly Action OnButton;
        public readonly string SecondButtonText;
        public readonly Action OnSecondButton;

        public CmdShowModalData(string text, string buttonText, Action onButton, string secondButtonText, Action onSecondButton)
        {
            Text = text;
            ButtonText = buttonText;
            OnButton = onButton;
            SecondButtonText = secondButtonText;
            OnSecondButton = onSecondButton;
        }
    }
}
