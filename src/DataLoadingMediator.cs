/*
 * Hides the injected data-loading view on two dispatcher events: a reconnect-state change while a
 * retry is in progress, and an explicit HideDataLoading event.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using VELLAVO.Views;

public class DataLoadingMediator : NetworkMediator
{
    [Inject]
    public DataLoadingView _loadingView { get; set; }

    protected override void UpdateListener(bool toAdd)
    {
        // Passing true registers both handlers and false removes them, so this one method serves
        // both registering and unregistering.
        dispatcher.UpdateListener(toAdd, "NetReconnectStateChange", OnNetReconnectStateChange);
        dispatcher.UpdateListener(toAdd, "HideDataLoading", OnHideDataLoading);
    }

    private void OnNetReconnectStateChange()
    {
        if(NetReconnectState.IsRetryConnecting && _loadingView != null)
        {
            _loadingView.HideDataLoading(true);
        }
    }

    private void OnHideDataLoading()
    {
        _loadingView.HideDataLoading(true);
    }
}
