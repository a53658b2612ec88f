// Plain stand-in for the Unity engine: only UnityEngine.Object, which src/BGExcelCellWriteProcessor.cs imports.
namespace UnityEngine
{
    public class Object
    {
    }
}
