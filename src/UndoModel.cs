/// <summary>
/// Lists undoable action kinds: moving a single card or a stack.
/// </summary>
public class UndoModel
{
    public enum Actions
    {
        MoveCard,
        MoveStack,
    };
    void saveAction()
    {
    }

    void clearAction()
    {

    }

    void getAction()
    {

    }
}
