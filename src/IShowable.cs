/*
 * Contract for objects that can be shown or hidden, with an optional completion callback or
 * immediately.
 */
using System;

public interface IShowable
{
    void Show(Action onComplete = null);
    void Hide(Action onComplete = null);

    void ShowImmediately();
    void HideImmediately();
}
