/// <summary>
/// The studio's shared namespace; the scripts import it, their helpers live in the global namespace.
/// </summary>
namespace HE
{
}
