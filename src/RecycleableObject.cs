/*
 * Base behaviour for pooled objects built around an ObjectRecycler. Calling CreateRecycler on a
 * prefab makes that prefab the pool's original. OnAdd records the recycler, prefab and list node
 * for a member and parents it under the recycler's parentTransform. GetNext overloads take the
 * recycler's next free member and optionally place or parent it. Free and FreeActive hand an
 * object back, while the OnRecycled and OnFree hooks activate it or park it at (-1000,-1000,-1000)
 * under the pool parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecycleableObject : MonoBehaviour {

    public int recycleableCount;

    protected ObjectRecycler _recycler;
    protected RecycleableObject _original;

    protected LinkedListNode<RecycleableObject> _recyclerNode;

    protected GameObject _gameObject;
    protected Transform _transform;

    #region Properties

    public ObjectRecycler recycler
    {
        get { return _recycler; }
    }
    public RecycleableObject original
    {
        get { return _original; }
    }
    public LinkedListNode<RecycleableObject> recyclerNode
    {
        get { return _recyclerNode; }
    }

    #endregion

    #region Monobehaviour Methods

    protected virtual void Awake()
    {
        // OnAdd, OnFree and SetActive use these cached references, so Awake must have run before
        // the object joins a pool.
        _transform = transform;
        _gameObject = gameObject;
    }

    #endregion

    #region Methods

    public virtual void CreateRecycler(bool allowNew = true)
    {
        CreateRecycler(recycleableCount, allowNew);
    }

    public virtual void CreateRecycler(int initialCount, bool allowNew = true, Transform parent = null)
    {
        // A second call does nothing while a recycler exists; DestroyRecycler only clears these
        // two references.
        if (_recycler != null)
        {
            return;
        }

        _recycler = new ObjectRecycler(this, initialCount, allowNew, parent);
        _original = this;
    }

    public virtual void DestroyRecycler()
    {
        _recycler = null;
        _original = null;
    }

    public virtual void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node)
    {
        _recycler = r;
        _original = prefab;
        _recyclerNode = node;

        _transform.SetParent(r.parentTransform);
    }

    public virtual void OnRecycled()
    {
        SetActive(true);
    }

    public virtual void OnFree()
    {
        // Unity's overloaded null check also returns here once the transform has been destroyed.
        if (!_transform)
        {
            return;
        }

        _transform.SetParent(_recycler.parentTransform);
        _transform.position = new Vector3(-1000,-1000,-1000);
    }

    public virtual void SetActive(bool a)
    {
        if (_gameObject == null)
        {
            return;
        }

        if (_gameObject.activeSelf == a)
        {
            return;
        }

        _gameObject.SetActive(a);
    }

    public virtual void Free()
    {
        _recycler.FreeObject(this);
    }

    public virtual void FreeActive()
    {
        _recycler.FreeObjectActive(this);
    }

    public RecycleableObject GetNext()
    {
        return _recycler.nextFree;
    }

    public RecycleableObject GetNext(Vector3 position, Quaternion rotation)
    {
        RecycleableObject r = _recycler.nextFree;
        // Position and rotation are local, so they are relative to whatever parent the pooled
        // object currently has.
        r._transform.localPosition = position;
        r._transform.localRotation = rotation;
        return r;
    }

    public RecycleableObject GetNext(Transform parent)
    {
        RecycleableObject r = _recycler.nextFree;
        r.transform.SetParent(parent);
        return r;
    }

    public RecycleableObject GetNext(Transform parent, Vector3 localPosition, Quaternion localRotation)
    {
        RecycleableObject r = _recycler.nextFree;
        r._transform.SetParent(parent);
        r._transform.localPosition = localPosition;
        r._transform.localRotation = localRotation;
        return r;
    }

    #endregion
}
