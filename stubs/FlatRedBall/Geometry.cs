// Stand-in for FlatRedBall.Math.Geometry: shapes draw nothing; overlap tests are real, on absolute
// positions refreshed from the parent chain. Shapes are never added to ShapeManager here.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public struct Point3D
    {
        /// <summary>
        /// The vector is ignored, so this Point3D holds no coordinates, unlike FlatRedBall's, which
        /// keeps X, Y and Z.
        /// </summary>
        public Point3D(Vector3 v) { }
    }

    public class Circle : PositionedObject
    {
        public float Radius { get; set; }
        public float RadiusVelocity { get; set; }
        public bool Visible { get; set; }

        public bool CollideAgainst(Circle other)
        {
            UpdateDependencies();
            other.UpdateDependencies();
            float r = Radius + other.Radius;
            return Vector2.DistanceSquared(new Vector2(X, Y), new Vector2(other.X, other.Y)) < r * r;
        }

        public bool CollideAgainst(AxisAlignedRectangle rectangle) => rectangle.CollideAgainst(this);

        internal override void Step(float dt)
        {
            base.Step(dt);
            Radius += RadiusVelocity * dt;
        }
    }

    public class AxisAlignedRectangle : PositionedObject
    {
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public bool Visible { get; set; }

        public bool CollideAgainst(Circle circle)
        {
            UpdateDependencies();
            circle.UpdateDependencies();
            float dx = circle.X - MathHelper.Clamp(circle.X, X - ScaleX, X + ScaleX);
            float dy = circle.Y - MathHelper.Clamp(circle.Y, Y - ScaleY, Y + ScaleY);
            return dx * dx + dy * dy < circle.Radius * circle.Radius;
        }
    }

    public class Line : PositionedObject
    {
        public bool Visible { get; set; }
        public Color Color { get; set; }
        public Point3D RelativePoint1 { get; set; }
        public Point3D RelativePoint2 { get; set; }
    }

    public static class ShapeManager
    {
        /// <summary>
        /// Does nothing, whereas FlatRedBall's ShapeManager.Remove stops managing and drawing the
        /// shape.
        /// </summary>
        public static void Remove(PositionedObject shape) { }
    }
}

// Namespaces the game imports without using any of their types.
namespace FlatRedBall.Math.Splines { class Marker { } }
namespace FlatRedBall.Graphics.Particle { class Marker { } }
namespace FlatRedBall.Graphics.Model { class Marker { } }
namespace FlatRedBall.Graphics.PostProcessing { class Marker { } }
namespace FlatRedBall.Utilities { class Marker { } }
namespace FlatRedBall.IO { class Marker { } }
namespace FlatRedBall.Screens { class Marker { } }
namespace FlatRedBall.AI.Pathfinding { class Marker { } }
namespace FlatRedBall.Entities { class Marker { } }
namespace FlatRedBall.F2DAndCollision { class Marker { } }
namespace FlatRedBall.GlueEditorCommunication { class Marker { } }
