/*
 * Non-generic base fixing FullInspector behaviours to the FullSerializer serializer.
 */
namespace FullInspector {
    public abstract class BaseBehavior : BaseBehavior<FullSerializerSerializer> {
    }
}
