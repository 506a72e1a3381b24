/*
 * Imports a 3D model through the native assimp library and flattens it into triangles for
 * OpenGlViewport. The native scene is walked at fixed byte offsets: a mesh count and mesh array on
 * the scene, then per mesh a vertex count, a float buffer of x, y, z triples and a face array of
 * 16-byte records. The scene is released even when reading fails.
 */
using System.Runtime.InteropServices;

namespace Desktop.Documents.OpenGL;

public sealed class OpenGlModelDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    private const uint TriangulateAndPreTransformVertices = 0x8 | 0x100;

    protected override Control CreateView(string path)
    {
        IntPtr scene = aiImportFile(path, TriangulateAndPreTransformVertices);
        if (scene == IntPtr.Zero)
        {
            // A null scene means the import failed, and the native error text becomes the message
            // that the base Load handler reports.
            throw new InvalidDataException(Marshal.PtrToStringAnsi(aiGetErrorString()));
        }

        var triangles = new List<float[]>();
        try
        {
            IntPtr meshes = Marshal.ReadIntPtr(scene, 24);
            for (int m = 0; m < Marshal.ReadInt32(scene, 16); m++)
            {
                IntPtr mesh = Marshal.ReadIntPtr(meshes, m * IntPtr.Size);
                var vertices = new float[Marshal.ReadInt32(mesh, 4) * 3];
                Marshal.Copy(Marshal.ReadIntPtr(mesh, 16), vertices, 0, vertices.Length);
                IntPtr faces = Marshal.ReadIntPtr(mesh, 208);
                for (int f = 0; f < Marshal.ReadInt32(mesh, 8); f++)
                {
                    if (Marshal.ReadInt32(faces, f * 16) == 3)
                    {
                        var indices = new int[3];
                        Marshal.Copy(Marshal.ReadIntPtr(faces, f * 16 + 8), indices, 0, 3);
                        // Only records whose leading count is 3 get here; indices {0, 2, 1} copy
                        // vertices[0..2], [6..8] and [3..5] in that order, making nine floats per
                        // triangle.
                        triangles.Add(indices.SelectMany(i => new ArraySegment<float>(vertices, i * 3, 3)).ToArray());
                    }
                }
            }
        }
        finally
        {
            aiReleaseImport(scene);
        }

        return new OpenGlViewport(triangles);
    }

    [DllImport("assimp")]
    private static extern IntPtr aiImportFile(string path, uint flags);

    [DllImport("assimp")]
    private static extern void aiReleaseImport(IntPtr scene);

    [DllImport("assimp")]
    private static extern IntPtr aiGetErrorString();
}
