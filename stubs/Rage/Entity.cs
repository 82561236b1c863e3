// Stand-in for the game's world entities (see Game.cs). Constructing one adds it to the world and
// Delete removes it; nothing moves unless the plug-in or the host moves it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rage
{
    /// <summary>
    /// Each entity takes the next handle and joins the shared All list when built, which World's
    /// queries read in creation order; Delete drops it and ignores repeat calls. Position defers to
    /// Holder, which for a ped is its vehicle ahead of any attachment.
    /// </summary>
    public abstract class Entity
    {
        private static int _nextHandle = 1;
        internal static readonly List<Entity> All = new List<Entity>();

        private readonly int _handle;
        private bool _exists = true;
        private Vector3 _position;
        private Entity _attachedTo;

        protected Entity(Model model, Vector3 position, float heading)
        {
            _handle = _nextHandle++;
            Model = model;
            _position = position;
            Heading = heading;
            All.Add(this);
            Game.Print("[world] spawned " + this + " at " + position);
        }

        public Model Model { get; private set; }
        public float Heading { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsPositionFrozen { get; set; }
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// An attached entity, or a ped seated in a vehicle, stands where its holder stands.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                Entity holder = Holder;
                return holder != null && holder.Exists() ? holder.Position : _position;
            }
            set { _position = value; }
        }

        /// <summary>
        /// Heading 0 faces north (+Y) and grows anticlockwise.
        /// </summary>
        public Vector3 ForwardVector
        {
            get { double h = Heading * Math.PI / 180.0; return new Vector3((float)-Math.Sin(h), (float)Math.Cos(h), 0f); }
        }

        public Vector3 RightVector
        {
            get { double h = Heading * Math.PI / 180.0; return new Vector3((float)Math.Cos(h), (float)Math.Sin(h), 0f); }
        }

        protected virtual Entity Holder { get { return _attachedTo; } }

        public bool Exists() { return _exists; }

        public void Delete()
        {
            if (!_exists) return;
            _exists = false;
            All.Remove(this);
            Game.Print("[world] deleted " + this);
        }

        public float DistanceTo(Vector3 position) { return Vector3.Distance(Position, position); }

        /// <summary>
        /// Offset, rotation and bone only reach the printed line; the game would place the entity
        /// at the offset from that bone, while here it stands exactly where its holder stands.
        /// </summary>
        public void AttachTo(Entity entity, int boneIndex, Vector3 offset, Rotator rotation)
        {
            _attachedTo = entity;
            Game.Print("[world] attached " + this + " to " + entity + " at bone " + (PedBoneId)boneIndex);
        }

        public override string ToString() { return GetType().Name + " #" + _handle + " " + Model.Name; }
    }

    public class Ped : Entity
    {
        public Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            Tasks = new TaskInvoker();
        }

        /// <summary>
        /// Ped models name their sex: "_f_" marks a female model.
        /// </summary>
        public bool IsMale { get { return !Model.Name.Contains("_f_"); } }

        /// <summary>
        /// The setter is the host's: it seats the ped, or with null takes it out.
        /// </summary>
        public Vehicle CurrentVehicle { get; set; }

        public TaskInvoker Tasks { get; private set; }

        protected override Entity Holder { get { return CurrentVehicle ?? base.Holder; } }

        public bool IsInAnyVehicle(bool atGetIn) { return CurrentVehicle != null && CurrentVehicle.Exists(); }
        public bool IsInVehicle(Vehicle vehicle, bool atGetIn) { return IsInAnyVehicle(atGetIn) && CurrentVehicle == vehicle; }
        /// <summary>
        /// Returns the bone id itself as the index, where the game looks the index up for the ped's
        /// model.
        /// </summary>
        public int GetBoneIndex(PedBoneId bone) { return (int)bone; }
    }

    public sealed class TaskInvoker
    {
        /// <summary>
        /// Does nothing here, where the game clears the ped's tasks.
        /// </summary>
        public void Clear() { }
    }

    public class Vehicle : Entity
    {
        private float _topSpeed;

        public Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading) { }

        public float Speed { get; set; }

        /// <summary>
        /// A vehicle going faster than a new top speed slows down to it.
        /// </summary>
        public float TopSpeed
        {
            get { return _topSpeed; }
            set
            {
                _topSpeed = value;
                if (Speed > value) Speed = value;
                Game.Print("[world] " + this + " top speed " + value + ", speed " + Speed);
            }
        }
    }

    public class Object : Entity
    {
        public Object(Model model, Vector3 position) : base(model, position, 0f) { }
    }

    public enum PedBoneId
    {
        RightHand = 57005
    }

    public struct Model
    {
        private static readonly HashSet<string> Loaded = new HashSet<string>();

        public Model(string name) { Name = name; }

        public string Name { get; private set; }
        public bool IsLoaded { get { return Loaded.Contains(Name); } }
        public void LoadAndWait() { Loaded.Add(Name); }

        public static implicit operator Model(string name) { return new Model(name); }
    }

    public static class World
    {
        public static Ped[] GetAllPeds() { return Entity.All.OfType<Ped>().ToArray(); }
        public static Vehicle[] GetAllVehicles() { return Entity.All.OfType<Vehicle>().ToArray(); }

        /// <summary>
        /// There is no road network here, so the point itself is the street.
        /// </summary>
        public static Vector3 GetNextPositionOnStreet(Vector3 position) { return position; }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.X * f, v.Y * f, v.Z * f); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", X, Y, Z); }
    }

    public struct Rotator
    {
        public float Pitch;
        public float Roll;
        public float Yaw;

        public Rotator(float pitch, float roll, float yaw) { Pitch = pitch; Roll = roll; Yaw = yaw; }
    }
}
