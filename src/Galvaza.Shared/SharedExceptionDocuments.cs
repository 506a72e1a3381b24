/*
 * Shows a failure as its own window titled "<action> failed", holding the action and the
 * exception's full text. It is parented to the owner when that is the MDI container, otherwise to
 * the owner's container.
 */
namespace Galvaza.Shared;

public static class SharedExceptionDocuments
{
    public static void Show(Form owner, string action, Exception exception)
    {
        var document = new Form { Text = action + " failed", MdiParent = owner.IsMdiContainer ? owner : owner.MdiParent };
        document.Controls.Add(SharedFileDocumentForm.CreateTextView(action + Environment.NewLine + exception));
        document.Show();
    }
}
