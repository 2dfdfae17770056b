// Plain stand-in for the 3D side of XNA Framework 3.1's Microsoft.Xna.Framework.Graphics:
// render state, buffers, effects and models keep what the game sets; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public partial class GraphicsDevice
    {
        private RenderState renderState = new RenderState();
        private VertexStreamCollection vertices = new VertexStreamCollection();

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>
        /// Draw calls do nothing here and check neither their arguments nor that buffers and a
        /// vertex declaration are set; XNA sends the primitives to the device.
        /// </summary>
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }
    }

    public sealed class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public BlendFunction BlendFunction { get; set; } = BlendFunction.Add;
        public Blend AlphaSourceBlend { get; set; } = Blend.One;
        public Blend AlphaDestinationBlend { get; set; } = Blend.Zero;
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; } = CompareFunction.Always;
        public int ReferenceAlpha { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public float DepthBias { get; set; }
        public bool PointSpriteEnable { get; set; }
        public float PointSizeMax { get; set; } = 64;
    }

    public enum Blend
    {
        Zero,
        One,
        SourceAlpha,
        InverseSourceAlpha,
    }

    public enum BlendFunction
    {
        Add,
    }

    public enum CompareFunction
    {
        Greater,
        Always,
    }

    public enum PrimitiveType
    {
        PointList,
        LineStrip,
        TriangleList,
    }

    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8,
        Points = 64,
    }

    public enum IndexElementSize
    {
        SixteenBits,
    }

    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Vector4,
        Color,
    }

    public enum VertexElementMethod
    {
        Default,
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        Color,
        TextureCoordinate,
        PointSize,
    }

    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }

        /// <summary>
        /// The data is dropped and nothing is copied; XNA copies it into the buffer.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
        }
    }

    public sealed class VertexStream
    {
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    public sealed class VertexStreamCollection
    {
        private VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    public class Texture3D : Texture
    {
        internal Texture3D(GraphicsDevice graphicsDevice)
        {
        }
    }

    public class TextureCube : Texture
    {
        internal TextureCube(GraphicsDevice graphicsDevice)
        {
        }
    }

    // Effects answer any parameter or technique name; a name asked twice gives the same object.
    public class Effect
    {
        private EffectParameterCollection parameters = new EffectParameterCollection();
        private EffectTechniqueCollection techniques = new EffectTechniqueCollection();

        internal Effect(GraphicsDevice device)
        {
            // Every effect gets a technique named "Default", each technique holds exactly one
            // pass, and Begin, End and CommitChanges do nothing; in XNA the techniques and passes
            // come from the compiled effect, and Begin applies its state.
            CurrentTechnique = techniques["Default"];
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }
    }

    public class EffectPool
    {
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
        }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public float Alpha { get; set; } = 1f;
        public Vector3 DiffuseColor { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Empty here; in XNA this turns lighting on and sets up three directional lights.
        /// </summary>
        public void EnableDefaultLighting()
        {
        }
    }

    public sealed class EffectParameter
    {
        // The last value set, of whatever type.
        private object value;

        /// <summary>
        /// Values are only stored: there is no GetValue and no shader sees them, unlike XNA.
        /// </summary>
        public void SetValue(bool value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Texture value) { this.value = value; }
    }

    public sealed class EffectParameterCollection
    {
        private Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// XNA gives null for a name the effect lacks, so code that tests for null never sees null
        /// here.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter p;
                if (!parameters.TryGetValue(name, out p))
                {
                    p = new EffectParameter();
                    parameters.Add(name, p);
                }
                return p;
            }
        }
    }

    public sealed class EffectTechnique
    {
        private EffectPassCollection passes = new EffectPassCollection(new EffectPass[] { new EffectPass() });

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    public sealed class EffectTechniqueCollection
    {
        private Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique t;
                if (!techniques.TryGetValue(name, out t))
                {
                    t = new EffectTechnique();
                    techniques.Add(name, t);
                }
                return t;
            }
        }
    }

    public sealed class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> passes)
            : base(passes)
        {
        }
    }

    // A placeholder model: bone "Root", a child bone "Mesh" holding one mesh with one part and one BasicEffect.
    public sealed class Model
    {
        private ModelMeshCollection meshes;

        internal Model(GraphicsDevice device)
        {
            ModelBone root = new ModelBone("Root", null);
            ModelBone child = new ModelBone("Mesh", root);
            ModelMeshPart part = new ModelMeshPart(new VertexDeclaration(device, new VertexElement[0]));
            ModelMesh mesh = new ModelMesh("Mesh", child, new VertexBuffer(device, 0, BufferUsage.None),
                new IndexBuffer(device, 0, BufferUsage.None, IndexElementSize.SixteenBits), part);
            part.Effect = new BasicEffect(device, null);
            meshes = new ModelMeshCollection(new ModelMesh[] { mesh });
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone(string name, ModelBone parent)
        {
            Name = name;
            Parent = parent;
            Transform = Matrix.Identity;
        }

        public string Name { get; private set; }
        public ModelBone Parent { get; private set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelMesh
    {
        private ModelMeshPartCollection meshParts;
        // The effects of the parts; kept in step when a part's Effect is set.
        internal List<Effect> effectList = new List<Effect>();
        private ModelEffectCollection effects;

        internal ModelMesh(string name, ModelBone parentBone, VertexBuffer vertexBuffer, IndexBuffer indexBuffer, ModelMeshPart part)
        {
            Name = name;
            ParentBone = parentBone;
            VertexBuffer = vertexBuffer;
            IndexBuffer = indexBuffer;
            part.parent = this;
            meshParts = new ModelMeshPartCollection(new ModelMeshPart[] { part });
            effects = new ModelEffectCollection(effectList);
        }

        public string Name { get; private set; }
        public ModelBone ParentBone { get; private set; }
        /// <summary>
        /// Never set, so it is always the default sphere, with centre zero and radius zero; XNA
        /// gives the sphere from the model's content.
        /// </summary>
        public BoundingSphere BoundingSphere { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public IndexBuffer IndexBuffer { get; private set; }

        public ModelMeshPartCollection MeshParts
        {
            get { return meshParts; }
        }

        public ModelEffectCollection Effects
        {
            get { return effects; }
        }

        /// <summary>
        /// Empty here; in XNA this draws each part with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public sealed class ModelMeshPart
    {
        internal ModelMesh parent;
        private Effect effect;

        internal ModelMeshPart(VertexDeclaration vertexDeclaration)
        {
            VertexDeclaration = vertexDeclaration;
        }

        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                parent.effectList.Clear();
                foreach (ModelMeshPart part in parent.MeshParts)
                {
                    if (part.effect != null && !parent.effectList.Contains(part.effect))
                        parent.effectList.Add(part.effect);
                }
            }
        }

        /// <summary>
        /// These stay zero; in XNA they locate each part's vertices and indices in the mesh's
        /// buffers.
        /// </summary>
        public int StreamOffset { get; private set; }
        public int VertexStride { get; private set; }
        public VertexDeclaration VertexDeclaration { get; private set; }
        public int BaseVertex { get; private set; }
        public int NumVertices { get; private set; }
        public int StartIndex { get; private set; }
        public int PrimitiveCount { get; private set; }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
