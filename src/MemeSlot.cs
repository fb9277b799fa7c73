/*
 * Model for one numbered meme slot, built by a Zenject factory with its id. Initialize relays each
 * of the post system's selection edits as OnEdit. GetCurrentMeme looks up the slot's meme by id on
 * every call, and Dispose ends the relay.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class MemeSlot : IDisposable
{
    private PostSystem _postSystem;
    private int _id;

    public class Factory : PlaceholderFactory<int, MemeSlot> { }
    
    public Subject<Unit> OnEdit { get; private set; } = new Subject<Unit>();

    private CompositeDisposable _disposable = new CompositeDisposable();

    public MemeSlot(PostSystem postSystem, int id)
    {
        _postSystem = postSystem;
        
        _id = id;
    }

    public void Initialize()
    {
        // The selected meme is not used; every selection edit fires OnEdit, whether or not this
        // slot's meme changed.
        _postSystem.OnEditMemeForSelect.Select(_ => _postSystem.GetMemeToSlot(_id)).Subscribe(x =>
         {
             OnEdit.OnNext(Unit.Default);
         }).AddTo(_disposable);
    }

    public void Dispose()
    {
        _disposable?.Dispose();
    }

    public Meme GetCurrentMeme() => _postSystem.GetMemeToSlot(_id); 
}
