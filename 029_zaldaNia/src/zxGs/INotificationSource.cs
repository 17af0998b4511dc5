/*
 * Exposes sixteen numbered notification events that all use EventHandler with s3zs arguments, so a
 * single handler method with that signature can be attached to any of them.
 */
using System;

namespace zxGs
{
    public interface INotificationSource
    {
        /// <summary>
        /// The events differ only by their number, and nothing in this declaration tells which
        /// change raises which event.
        /// </summary>
        event EventHandler<s3zs> Notification01;
        event EventHandler<s3zs> Notification02;
        event EventHandler<s3zs> Notification03;
        event EventHandler<s3zs> Notification04;
        event EventHandler<s3zs> Notification05;
        event EventHandler<s3zs> Notification06;
        event EventHandler<s3zs> Notification07;
        event EventHandler<s3zs> Notification08;
        event EventHandler<s3zs> Notification09;
        event EventHandler<s3zs> Notification10;
        event EventHandler<s3zs> Notification11;
        event EventHandler<s3zs> Notification12;
        event EventHandler<s3zs> Notification13;
        event EventHandler<s3zs> Notification14;
        event EventHandler<s3zs> Notification15;
        event EventHandler<s3zs> Notification16;
    }
}
