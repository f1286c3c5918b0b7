/*
 * Bundles one particle collision: the object hit, hit point, travel direction, surface normal, the
 * PPNode involved and a collision count, all set by the constructor.
 */
using UnityEngine;


namespace PP
{
    public class CollideParam
    {
        protected GameObject _collideObject;
        protected Vector3 _collidePos;
        protected Vector3 _direction;
        protected Vector3 _collideNormal;
        protected PPNode _node;
        /// <summary>
        /// No accessor exposes the count or the node, so only subclasses can read them.
        /// </summary>
        protected int _collideCount;

        public CollideParam(GameObject obj, Vector3 pos,Vector3 dir,Vector3 normal,PPNode node,int collideCount)
        {
            _collideObject = obj;
            _collidePos = pos;
            _direction = dir;
            _node = node;
            _collideCount = collideCount;
            _collideNormal = normal;
        }

        public GameObject CollideObject
        {
            get{ return _collideObject;}
            set{ _collideObject = value;}
        }

        public Vector3 CollidePos
        {
            get { return _collidePos; }
            set { _collidePos = value; }
        }

        /// <summary>
        /// Read-only: direction, like the normal, can be set only through the constructor.
        /// </summary>
        public Vector3 CollideDir
        {
            get { return _direction; }
        }
    }
}
