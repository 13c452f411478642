using System.Collections.Generic;

/// <summary>
/// Each pooled object sits in exactly one of three lists: active, inactive, or
/// freed-but-still-visible.
/// </summary>
public class ObjectRecycler 
{
	// the prefab we're going to instantiate more of
	RecycleableObject prefabObject;
	// do we generate more if the objects are all used up?
    bool generateNew = true;

	// maintain a list of both the current recycled objects and the free ones
	LinkedList<RecycleableObject> activeObjects 	= new LinkedList<RecycleableObject>();
	LinkedList<RecycleableObject> inactiveObjects 	= new LinkedList<RecycleableObject>();
	LinkedList<RecycleableObject> freedActiveObjects 	= new LinkedList<RecycleableObject>();
	
	// constructor
	public ObjectRecycler(RecycleableObject r, 
	                      int totalObjectsAtStart, 
						  bool n = true,
						  UnityEngine.Transform parent=null)
	{
		// set our internal variables
		prefabObject 		= r;		
		// parentTransform is set before the prewarm loop, in case the objects read it in OnAdd.
		parentTransform 	= parent;

		// instantiate the objects, and set their recyclerObject to our new linkedNode
		for (int i = 0; i < totalObjectsAtStart; ++i)
		{
			// add new
			RecycleableObject o = AddNew();
			// init
			o.SetActive(false);
			// add to stack
			inactiveObjects.AddFirst(o.recyclerNode);
		}

		// generateNew is applied only after prewarming, so the initial count is always created.
		generateNew = n;
	}
	
	public int activeObjectCount { get {return activeObjects.Count; } }
	public RecycleableObject PrefabObject { get { return prefabObject; } }


	public UnityEngine.Transform parentTransform {get; protected set;}

	public RecycleableObject nextFree
	{
		get
		{
			RecycleableObject o;
			LinkedListNode<RecycleableObject> freedNode;
			// if we have any freed objects, that sill are active...
			if(freedActiveObjects.First != null)
			{
				// get the node
				freedNode = freedActiveObjects.First;

				// remove it from the freedObjects queue
				freedActiveObjects.RemoveFirst();

				// move the node to the front of the queue of active objects
				activeObjects.AddFirst(freedNode);

				// pull out the recyclable object to return
				o = freedNode.Value;
			}
			// if we have any inactive objects...
			else if(inactiveObjects.First != null)
			{
				// get the node
				freedNode = inactiveObjects.First;
				
				// remove it from the inactiveObjects queue
				inactiveObjects.RemoveFirst();

				// move the node to the front of the queue of active objects
				activeObjects.AddFirst(freedNode);

				// pull out the recyclable object to return
				o = freedNode.Value;
			}
			// make a new one
			else if(generateNew)
			{
				// instantiate the new object
				o = AddNew();

				// add the node to the recycled list
				activeObjects.AddFirst(o.recyclerNode);
			}
			else
			{
				// With the pool exhausted and growth off, the oldest active object is taken over
				// and freed before reuse.
				freedNode = activeObjects.Last;

				activeObjects.RemoveLast();
				activeObjects.AddFirst(freedNode);				
				o = freedNode.Value;

				o.OnFree ();
			}



			// unfreeze it and return it
			o.OnRecycled();
			return o;
		}
	}
	
	// frees an object, and removes it from the activeObjects queue
	public void FreeObject(RecycleableObject objectToFree)
	{
		// get the requested object's node
		LinkedListNode<RecycleableObject> n = objectToFree.recyclerNode;

		// freed objects should only go to this function if they're in the active queue.
		if(n.List != activeObjects) return;

		// remove it from the activeObjects queue
		activeObjects.Remove(n);

		// add it to the queue of inactive objects
		inactiveObjects.AddFirst(n);

		// OnFree runs while the object is still active, before it is hidden.
		objectToFree.OnFree();
		objectToFree.SetActive(false);
	}

	// frees an object, but does not set it to inactive right away. It gets added to the queue of object that are freed but active. If a new object is requested and there aren't any inactive objects to return, one of these will be returned first.
	public void FreeObjectActive(RecycleableObject objectToFree)
	{
		// get the requested object's node
		LinkedListNode<RecycleableObject> n = objectToFree.recyclerNode;
		
		// freed objects should only go to this function if they're in the active queue.
		if(n.List != activeObjects) return;
		
		// remove it from the activeObjects queue
		activeObjects.Remove(n);
		
		// add it to the queue of freed but still active objects
		freedActiveObjects.AddFirst(n);

		objectToFree.OnFree();
	}

	// frees all active objects that are not yet inactive
	public void FreeActiveObjects()
	{
		LinkedListNode<RecycleableObject> node = freedActiveObjects.First;
		LinkedListNode<RecycleableObject> next = null;
		for(; node != null; node = next)
		{
			// next is saved before the node moves, because moving it rewires Next.
			next = node.Next;

			freedActiveObjects.Remove(node);
			inactiveObjects.AddFirst(node);
			
			node.Value.SetActive(false);
		}
	}

	public void FreeAll()
	{
		LinkedListNode<RecycleableObject> node = activeObjects.First;
		LinkedListNode<RecycleableObject> next = null;
		for(; node != null; node = next)
		{
			// FreeObject moves the node out of activeObjects, so next is read first.
			next = node.Next;
			
			FreeObject(node.Value);
		}

	}

	// cycles through all active objects and does the specified action...
	public void OperateOnActiveObjects(System.Action<RecycleableObject> action)
	{
		LinkedListNode<RecycleableObject> node = activeObjects.First;
		LinkedListNode<RecycleableObject> next = null;
		// Reading next before the call lets the action free the current object.
		for(; node != null; node = next)
		{
			next = node.Next;

			action.Invoke(node.Value);
		}
	}
	
	// generate a new Recyclable Object
	RecycleableObject AddNew()
	{
		// instantiate
		RecycleableObject o = UnityEngine.Object.Instantiate(prefabObject);

		// track it and init it
		LinkedListNode<RecycleableObject> n = new LinkedListNode<RecycleableObject>(o);
		// The node is created here and owned by the object for its whole life, so moving it
		// between lists never allocates.
		o.OnAdd(this, prefabObject, n);

        return o;
	}
}
