/// <summary>The studio's shared namespace; the weapon scripts import it, nothing of it is used yet.</summary>
namespace Zalmevel
{
}
