/*
 * Uses reflection to hook a view's event by name and forwards every raising of it to Command with
 * CommandParameter; the event's own arguments are never passed on. On attach it copies the view's
 * BindingContext and follows later changes, so the bindable properties resolve against the same
 * object as the view. On detach it removes both the event handler and the context subscription.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Utilities.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named EventName, so XAML can join a
    /// picker's or list's events to a view model command. The behavior takes the view's
    /// BindingContext, so Command binds to the view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        View view;
        EventInfo eventInfo;
        Delegate handler;

        /// <summary>
        /// EventName is read only here, so it must be set before attaching; changing it later does
        /// not move the handler.
        /// </summary>
        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // The event is looked up by name on the view's runtime type. A name the type lacks
            // gives null, and the steps below then throw.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // GetDeclaredMethod finds OnEvent even though it is private. The delegate is built
            // with the event's own handler type, so it also fits events whose argument type
            // derives from EventArgs.
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)));
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // This must be the same delegate instance that was added, which is why handler is kept
            // in a field.
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            // Drops the reference to the detached view.
            view = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            // Keeps the Command binding pointed at the view's current context.
            BindingContext = view.BindingContext;
        }

        void OnEvent(object sender, EventArgs e)
        {
            // A null Command, or CanExecute returning false, drops the event without a call;
            // sender and e are ignored.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
