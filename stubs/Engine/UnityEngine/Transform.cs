// Stand-in for UnityEngine.Transform: position, rotation and scale of a game object and its place in the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		#region tree

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent)
				return;
			for (Transform p = parent; p != null; p = p._parent)
			{
				if (p == this)
					throw new InvalidOperationException("Can't make " + name + " a child of its own descendant");
			}
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays)
			{
				this.rotation = rotation;
				this.position = position;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive)
				Lifecycle.PropagateActive(gameObject, nowActive);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= _children.Count)
				throw new UnityException("Transform child out of bounds");
			return _children[index];
		}

		// Finds a child by name, or by a path of names ("a/b").
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				current = current._children.FirstOrDefault(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public int GetSiblingIndex()
		{
			// For a root, this stub gives 0. Unity gives the object's place among the scene's root
			// objects.
			return _parent == null ? 0 : _parent._children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// For a root, this stub does nothing. Unity reorders the object among the scene's
			// roots.
			if (_parent == null)
				return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			// This stub enumerates a copy of the children, so reparenting during a foreach changes
			// nothing in the loop. Unity's enumerator reads the live children by index.
			return _children.ToList().GetEnumerator();
		}

		#endregion

		#region position

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		// Turns by the Euler angles (degrees) about the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
		}

		#endregion
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
