/*
 * Declares TimeUtils, a class with no members.
 */
namespace Base.Utils;

public class TimeUtils
{
}
