/*
 * Keeps keyed scan callbacks in two concurrent dictionaries. _subscribers receive every scan,
 * while _muted parks the callbacks that MuteAllExcept removes until UnmuteAll moves them back.
 * Subscribe overwrites any callback under the same key, and Unsubscribe clears a key from both
 * dictionaries.
 */
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Platforms.Android
{
    public class DWScannerService : IDWScanner
    {
        private readonly ConcurrentDictionary<string, EventCallback<ScannerObject>> _subscribers = new();
        private readonly ConcurrentDictionary<string, EventCallback<ScannerObject>> _muted = new();

        public void MuteAllExcept(string key)
        {
            foreach (var subscriber in _subscribers)
            {
                if (subscriber.Key != key)
                {
                    _muted[subscriber.Key] = subscriber.Value;
                }
            }

            // Removing after the first loop rather than during it means this method does not
            // change _subscribers while enumerating it.
            foreach (var mutedKey in _muted.Keys)
            {
                _subscribers.TryRemove(mutedKey, out _);
            }
        }

        public void OnNewScan(ScannerObject scannerObject)
        {
            foreach (var subscriber in _subscribers.Values)
            {
                if (subscriber.HasDelegate)
                {
                    // Callbacks are started without being awaited, so the broadcast receiver
                    // returns at once and one slow handler does not hold up the others.
                    _ = subscriber.InvokeAsync(scannerObject);
                }
            }
        }

        public void Subscribe(string key, EventCallback<ScannerObject> callback)
        {
            _subscribers[key] = callback;
        }

        public void UnmuteAll()
        {
            foreach (var mutedSubscriber in _muted)
            {
                _subscribers[mutedSubscriber.Key] = mutedSubscriber.Value;
            }
            _muted.Clear();
        }

        public void Unsubscribe(string key)
        {
            _subscribers.TryRemove(key, out _);
            _muted.TryRemove(key, out _);
        }
    }
}
