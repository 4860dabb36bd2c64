/*
 * Public class in the root namespace with no members or behavior.
 */
namespace Ralvetra.Maui.PageDeBas;

public class PlatformClass1
{
}
