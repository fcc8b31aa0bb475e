/*
 * Declares Table in Bvets5.Vehicle as an internal class with no members.
 */
namespace Bvets5.Vehicle
{
    class Table
    {
    }
}
