// Stand-in for the GstarCAD .NET API (namespace Gssoft.Gscad.DatabaseServices), part of a CAD host
// program. A plain in-memory drawing written from the plug-in's calls: a database of objects known by
// handle, a block table with model space, a layer table, the entities the plug-in reads and writes
// (Face, Polyline, DBText) and the ResultBuffer/TypedValue that carry LISP values.
// Plain on purpose: edits take effect at once, and a transaction only hands out the objects, so one
// that ends without Commit undoes nothing; open modes are not enforced.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gssoft.Gscad.Colors;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;

namespace Gssoft.Gscad.DatabaseServices
{
    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }

        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }
    }

    /// <summary>The list of LISP values passed to and returned from a LISP function.</summary>
    public class ResultBuffer
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();

        public ResultBuffer() { }

        public ResultBuffer(params TypedValue[] values) { _values.AddRange(values); }

        public void Add(TypedValue value) => _values.Add(value);

        public TypedValue[] AsArray() => _values.ToArray();
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }

        public long Value { get; }
    }

    /// <summary>Points at one object of a database.</summary>
    public struct ObjectId
    {
        internal ObjectId(DBObject obj) { Object = obj; }

        internal DBObject Object { get; }

        public Handle Handle => Object.Handle;

        public RXClass ObjectClass => new RXClass(Object.DxfName);
    }

    public enum OpenMode
    {
        ForRead,
        ForWrite,
    }

    public abstract class DBObject
    {
        internal Handle Handle { get; set; }

        internal virtual string DxfName => "";

        /// <summary>Objects are always writable here, so there is nothing to upgrade.</summary>
        public void UpgradeOpen() { }
    }

    public class Database
    {
        private readonly Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        private long _nextHandle = 1;

        /// <summary>An empty drawing: a block table with model space and a layer table with layer "0".</summary>
        public Database()
        {
            TransactionManager = new TransactionManager();

            var blockTable = new BlockTable();
            BlockTableId = Add(blockTable);
            var modelSpace = new BlockTableRecord(this);
            blockTable.Records[BlockTableRecord.ModelSpace] = Add(modelSpace);

            var layerTable = new LayerTable(this);
            LayerTableId = Add(layerTable);
            layerTable.Add(new LayerTableRecord { Name = "0", Color = Color.FromColorIndex(ColorMethod.ByAci, 7) });
        }

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public TransactionManager TransactionManager { get; }

        /// <summary>Finds an object by its handle; a handle with no object in this drawing throws.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            if (_objects.TryGetValue(handle.Value, out var obj))
                return new ObjectId(obj);
            throw new ArgumentException($"No object with handle {handle.Value:X} in the drawing.");
        }

        internal ObjectId Add(DBObject obj)
        {
            obj.Handle = new Handle(_nextHandle++);
            _objects[obj.Handle.Value] = obj;
            return new ObjectId(obj);
        }
    }

    public class TransactionManager
    {
        internal TransactionManager() { }

        public Transaction StartTransaction() => new Transaction();
    }

    public class Transaction : IDisposable
    {
        private bool _ended;

        internal Transaction() { }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (_ended) throw new InvalidOperationException("The transaction has ended.");
            return id.Object ?? throw new ArgumentException("Null ObjectId.");
        }

        /// <summary>The object is already in the drawing through AppendEntity or LayerTable.Add.</summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }

        public void Commit() => _ended = true;

        public void Dispose() => _ended = true;
    }

    public class BlockTable : DBObject
    {
        internal Dictionary<string, ObjectId> Records { get; } = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public ObjectId this[string name] => Records[name];
    }

    /// <summary>A block such as model space: the list of its entities.</summary>
    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public static string ModelSpace => "*Model_Space";

        private readonly Database _db;
        private readonly List<ObjectId> _entities = new List<ObjectId>();

        internal BlockTableRecord(Database db) { _db = db; }

        public ObjectId AppendEntity(Entity entity)
        {
            var id = _db.Add(entity);
            _entities.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => _entities.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTable : DBObject
    {
        private readonly Database _db;
        private readonly Dictionary<string, ObjectId> _layers = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        internal LayerTable(Database db) { _db = db; }

        public bool Has(string name) => _layers.ContainsKey(name);

        public ObjectId this[string name] => _layers[name];

        public ObjectId Add(LayerTableRecord layer)
        {
            if (Has(layer.Name)) throw new ArgumentException($"Layer {layer.Name} already exists.");
            var id = _db.Add(layer);
            _layers[layer.Name] = id;
            return id;
        }
    }

    public class LayerTableRecord : DBObject
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }

        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    public struct Extents2d
    {
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";

        /// <summary>256 is "by layer".</summary>
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 256);

        public int ColorIndex
        {
            get => Color.ColorIndex;
            set => Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value);
        }

        public virtual Extents3d GeometricExtents =>
            throw new NotSupportedException($"{GetType().Name} has no extents in this stand-in.");
    }

    /// <summary>A 3D face with four corners; a triangle repeats its third corner as the fourth.</summary>
    public class Face : Entity
    {
        private readonly Point3d[] _vertices = new Point3d[4];

        internal override string DxfName => "3DFACE";

        public Point3d GetVertexAt(short index) => _vertices[index];

        public void SetVertexAt(short index, Point3d point) => _vertices[index] = point;

        public override Extents3d GeometricExtents => new Extents3d(
            new Point3d(_vertices.Min(p => p.X), _vertices.Min(p => p.Y), _vertices.Min(p => p.Z)),
            new Point3d(_vertices.Max(p => p.X), _vertices.Max(p => p.Y), _vertices.Max(p => p.Z)));
    }

    public abstract class Curve : Entity
    {
        public abstract double GetParameterAtDistance(double distance);
        public abstract Point3d GetPointAtParameter(double parameter);
        public abstract Vector3d GetFirstDerivative(double parameter);

        public Point3d GetPointAtDist(double distance) => GetPointAtParameter(GetParameterAtDistance(distance));
    }

    /// <summary>
    /// A lightweight polyline of straight segments at one elevation. The parameter runs 0 at the first
    /// vertex, 1 at the second and so on.
    /// </summary>
    public class Polyline : Curve
    {
        private readonly List<Point2d> _vertices = new List<Point2d>();

        internal override string DxfName => "LWPOLYLINE";

        public int NumberOfVertices => _vertices.Count;

        public double Elevation { get; set; }

        public Point2d GetPoint2dAt(int index) => _vertices[index];

        /// <summary>Arc segments are not drawn by this stand-in, so the bulge must be 0.</summary>
        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            if (bulge != 0) throw new NotSupportedException("Arc segments (bulge) are not supported by this stand-in.");
            _vertices.Insert(index, point);
        }

        public override double GetParameterAtDistance(double distance)
        {
            if (distance < 0 || _vertices.Count < 2)
                throw new ArgumentOutOfRangeException(nameof(distance), "The distance is not on the curve.");
            double left = distance;
            for (int i = 0; i < _vertices.Count - 1; i++)
            {
                double len = SegmentLength(i);
                if (left <= len && len > 0)
                    return i + left / len;
                left -= len;
            }
            if (left > 1e-9)
                throw new ArgumentOutOfRangeException(nameof(distance), "The distance is not on the curve.");
            return _vertices.Count - 1;
        }

        public override Point3d GetPointAtParameter(double parameter)
        {
            int i = Segment(parameter);
            double t = parameter - i;
            var a = _vertices[i];
            var b = _vertices[i + 1];
            return new Point3d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, Elevation);
        }

        public override Vector3d GetFirstDerivative(double parameter)
        {
            int i = Segment(parameter);
            return new Vector3d(_vertices[i + 1].X - _vertices[i].X, _vertices[i + 1].Y - _vertices[i].Y, 0);
        }

        private int Segment(double parameter)
        {
            if (parameter < 0 || parameter > _vertices.Count - 1 || _vertices.Count < 2)
                throw new ArgumentOutOfRangeException(nameof(parameter), "The parameter is not on the curve.");
            return Math.Min((int)Math.Floor(parameter), _vertices.Count - 2);
        }

        private double SegmentLength(int i)
        {
            double dx = _vertices[i + 1].X - _vertices[i].X, dy = _vertices[i + 1].Y - _vertices[i].Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class DBText : Entity
    {
        internal override string DxfName => "TEXT";

        public Point3d Position { get; set; }
        public double Height { get; set; }
        public string TextString { get; set; }
        public double Rotation { get; set; }
    }
}
