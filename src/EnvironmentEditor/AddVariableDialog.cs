/*
 * Declares a dialog type that reuses the variable edit dialog without adding any members.
 */
namespace EnvironmentEditor
{
    public class AddVariableDialog : VariableEditDialog
    {
    }
}
