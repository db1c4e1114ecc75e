/*
 * Four rebar end treatments, where None is the zero default value.
 */
namespace PCBIM.Enum {
    public enum RebarExtendType {
        None, Straight, Hook, Blend
    }
}
