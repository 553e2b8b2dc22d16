/*
 * Minimal Avalonia application that loads no markup or windows and only runs the base
 * framework-initialization step.
 */
using Avalonia;
using Avalonia.Controls;



namespace MyApp
{
    internal class App : Application
    {
        public override void Initialize()
        {
        }

        public override void OnFrameworkInitializationCompleted()
        {
            base.OnFrameworkInitializationCompleted();
        }
    }
}
