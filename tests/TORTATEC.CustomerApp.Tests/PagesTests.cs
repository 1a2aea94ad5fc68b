/*
 * Starts the app, takes from its assembly every concrete, non-generic type deriving from Page or
 * ContentView, and builds each one on the UI thread through its shortest public constructor with
 * placeholder arguments from Empty. Constructor errors are collected per type instead of stopping
 * the loop, so one run reports every failure at once.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Issue 4: every page and view of the app can be created and loads its XAML.
    [Collection("app")]
    public class PagesTests
    {
        readonly ServerFixture server;

        public PagesTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void EveryPageAndViewLoadsItsXaml()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                var types = phone.App.GetType().Assembly.GetTypes()
                    .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && (typeof(Page).IsAssignableFrom(t) || typeof(ContentView).IsAssignableFrom(t)))
                    .ToList();
                // Construction runs inside OnUi because Xamarin.Forms elements are made on the UI
                // thread; the ToList inside the lambda forces every constructor to run there
                // rather than later, when failed is read.
                var failed = phone.OnUi(() => types.Select(t =>
                {
                    try
                    {
                        // The shortest public ctor, its arguments empty values (a page that takes a model gets a new one).
                        var ctor = t.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                        ctor.Invoke(ctor.GetParameters().Select(Empty).ToArray());
                        return null;
                    }
                    catch (TargetInvocationException ex)
                    {
                        // ConstructorInfo.Invoke wraps an exception thrown by the constructor in
                        // TargetInvocationException, so the inner exception is the real error;
                        // other exceptions are not caught and fail the test at once.
                        return t.FullName + ": " + ex.InnerException;
                    }
                }).Where(f => f != null).ToList());

                Assert.True(types.Count > 40, "only " + types.Count + " pages and views found");
                Assert.True(failed.Count == 0, string.Join("\n\n", failed));
                Assert.DoesNotContain("! crash", phone.Do("show"));
            }
        }

        static object Empty(ParameterInfo p)
        {
            var type = p.ParameterType;
            // A declared default wins; otherwise a string gets "", a value type or a type with a
            // parameterless constructor gets a new instance, and anything else gets null, so an
            // int gives 0 and an interface gives null.
            return p.HasDefaultValue ? p.DefaultValue : type == typeof(string) ? "" : type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }
    }
}
