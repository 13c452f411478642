/*
 * Caches up to 50 downloaded sprites by id. Each id maps to a linked-list node that sits on either
 * the active or the inactive list, and RemoveImage only moves a node to the inactive end. AddImage
 * reactivates an existing id or, when full, reuses the longest-inactive node after destroying its
 * sprite and texture. New ids get a blank sprite at once, and DoAddImage fills its texture from
 * the URL in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RemoteImageManager
{
    #region Variables

    protected const int CAPACITY = 50;

    protected Dictionary<string, LinkedListNode<Sprite>> _ids;

    protected LinkedList<Sprite> _activeImages;
    protected LinkedList<Sprite> _inactiveImages;

    #endregion

    public RemoteImageManager() {
        _ids = new Dictionary<string, LinkedListNode<Sprite>>();

        _activeImages = new LinkedList<Sprite>();
        _inactiveImages = new LinkedList<Sprite>();
    }

    #region Methods

    public Sprite AddImage( string id, string url, int width, int height )
    {
        if(string.IsNullOrEmpty(id))
        {
            Debug.Log("Id is null: " + id);
            return null;
        }

        if(string.IsNullOrEmpty(url))
        {
            Debug.Log("Url is null: " + url);
            return null;
        }

        LinkedListNode<Sprite> node = null;

        //found the node
        if( _ids.ContainsKey(id) )
        {
            // A known id is reactivated and its existing sprite returned; the url, width and
            // height passed to this call are ignored.
            node = _ids[id];

            //if on inactive list
            if(node.List != _activeImages)
            {
                _inactiveImages.Remove(node);
                _activeImages.AddLast(node);
            }

            return node.Value;
        }

        // At capacity only inactive nodes can be reused. The first one is the earliest released,
        // since releases append at the end. With all 50 active, the call returns null.
        if(_activeImages.Count + _inactiveImages.Count >= CAPACITY)
        {
            if(_inactiveImages.First == null)
            {
                Debug.Log("out of space for images!");
                return null;
            }

            node = _inactiveImages.First;
            _inactiveImages.RemoveFirst();

            string oldId = null;
            // Nodes don't store their id, so the evicted id is found by scanning the dictionary.
            foreach (KeyValuePair<string, LinkedListNode<Sprite>> pair in _ids)
            {
                if (pair.Value == node)
                {
                    oldId = pair.Key;
                    break;
                }
            }
            if (oldId != null)
            {
                _ids.Remove(oldId);
            }

            // The released picture is replaced below, so it and its texture are destroyed.
            Object.Destroy(node.Value.texture);
            Object.Destroy(node.Value);
        }
        else
        {
            node = new LinkedListNode<Sprite>(null);
        }

        // Blank RGB24 texture without mipmaps, with a bottom-left pivot and one pixel per unit.
        // _ids.Add cannot collide, because a known id has already returned above.
        node.Value = Sprite.Create( new Texture2D(width, height, TextureFormat.RGB24,false), new Rect(0,0,width, height), new Vector2(0,0), 1.0f);

        _ids.Add(id, node);

        _activeImages.AddLast(node);

        CoroutineHelper.ExecuteCoroutine( DoAddImage(node, id, url) );

        return node.Value;
    }

    public void RemoveImage( string id )
    {
        if(!_ids.ContainsKey(id))
        {
            return;
        }

        LinkedListNode<Sprite> node = _ids[id];

        if(node.List == _inactiveImages)
        {
            return;
        }

        _activeImages.Remove(node);
        _inactiveImages.AddLast(node);
    }

    protected IEnumerator DoAddImage( LinkedListNode<Sprite> node, string id, string url )
    {
        WWW loader = new WWW(url);
        yield return loader;

        if (loader.error != null)
        {
            Debug.Log("Error attempting to load image (" + url + "): " + loader.error);
        }
        // A node reused for another id meanwhile keeps its new picture.
        else if (_ids.ContainsKey(id) && _ids[id] == node)
        {
            node.Value.texture.LoadImage(loader.bytes);
        }
    }

    #endregion
}
