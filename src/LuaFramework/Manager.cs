/*
 * Common type the facade keys its managers by; it adds nothing to Base.
 */
namespace LuaFramework {
    public class Manager : Base {
    }
}
