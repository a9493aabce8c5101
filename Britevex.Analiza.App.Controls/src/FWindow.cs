/*
 * Base window of the main screen: a WPF window that raises OnMinimized each time it is minimised.
 */
using System;
using System.Windows;

namespace Britevex.Analiza.App.Controls;

public class FWindow : Window
{
    public event EventHandler OnMinimized;

    protected override void OnStateChanged(EventArgs e)
    {
        base.OnStateChanged(e);
        if (WindowState == WindowState.Minimized)
        {
            OnMinimized?.Invoke(this, EventArgs.Empty);
        }
    }
}
