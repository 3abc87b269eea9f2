using System.IO;
using BEPUutilities;

namespace Common.Game.Physics
{
    // Описание физики сцены (.bepu): int32 число тел, затем для каждого int32 BepuEntityType и поля, которые
    // PhyBepuUnityUtils заполняет для этого типа, в том же порядке (little-endian, float и int32):
    //   Box:        width, height, length, position, orientation
    //   Sphere:     radius, position, orientation, mass
    //   Capsule:    length, radius, position, orientation
    //   StaticMesh: scale, position, orientation, int32 n, n * meshVertices, int32 m, m * meshTriangles
    //   Terrain:    scale, position, orientation, int32 w, int32 h, w * h heights[i, j] (j быстрее)
    // Vector3 - X, Y, Z; Quaternion - X, Y, Z, W.
    public static class PhyBepu
    {
        public static void ReadBepuDescMemory(byte[] bytes, out PhyBepuDesc[] descs)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                descs = new PhyBepuDesc[reader.ReadInt32()];
                for (int i = 0; i < descs.Length; i++)
                {
                    var desc = new PhyBepuDesc { type = (BepuEntityType)reader.ReadInt32() };
                    switch (desc.type)
                    {
                        case BepuEntityType.Box:
                            desc.width = reader.ReadSingle();
                            desc.height = reader.ReadSingle();
                            desc.length = reader.ReadSingle();
                            ReadPlacement(reader, ref desc);
                            break;
                        case BepuEntityType.Sphere:
                            desc.radius = reader.ReadSingle();
                            ReadPlacement(reader, ref desc);
                            desc.mass = reader.ReadSingle();
                            break;
                        case BepuEntityType.Capsule:
                            desc.length = reader.ReadSingle();
                            desc.radius = reader.ReadSingle();
                            ReadPlacement(reader, ref desc);
                            break;
                        case BepuEntityType.StaticMesh:
                            desc.scale = ReadVector3(reader);
                            ReadPlacement(reader, ref desc);
                            desc.meshVertices = new Vector3[reader.ReadInt32()];
                            for (int v = 0; v < desc.meshVertices.Length; v++)
                                desc.meshVertices[v] = ReadVector3(reader);
                            desc.meshTriangles = new int[reader.ReadInt32()];
                            for (int t = 0; t < desc.meshTriangles.Length; t++)
                                desc.meshTriangles[t] = reader.ReadInt32();
                            break;
                        case BepuEntityType.Terrain:
                            desc.scale = ReadVector3(reader);
                            ReadPlacement(reader, ref desc);
                            desc.heights = new float[reader.ReadInt32(), reader.ReadInt32()];
                            for (int pi = 0; pi < desc.heights.GetLength(0); pi++)
                                for (int pj = 0; pj < desc.heights.GetLength(1); pj++)
                                    desc.heights[pi, pj] = reader.ReadSingle();
                            break;
                    }
                    descs[i] = desc;
                }
            }
        }

        static void ReadPlacement(BinaryReader reader, ref PhyBepuDesc desc)
        {
            desc.position = ReadVector3(reader);
            desc.orientation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        static Vector3 ReadVector3(BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
