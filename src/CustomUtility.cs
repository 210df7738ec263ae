// Namespace of the project's shared helpers; the scripts that import it use nothing from it yet.
namespace CustomUtility
{
}
