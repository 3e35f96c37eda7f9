/*
 * Tests two things: enum descriptions, and a container that holds shared instances keyed by type.
 * The container tests register plain objects, read them back singly or as a list, and check that
 * Dispose disposes every one and empties the container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;

namespace MyLib.Tests
{
    public class CoreTests
    {
        enum Fruit
        {
            [Description("Red apple")]
            Apple,
            Pear
        }

        class Resource : IDisposable
        {
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }

        [Fact]
        public void GetDescriptionGivesTheAttributeTextOrTheName()
        {
            Assert.Equal("Red apple", Fruit.Apple.GetDescription());
            Assert.Equal("Pear", Fruit.Pear.GetDescription());
            // A value that no member defines falls back to its number as text.
            Assert.Equal("5", ((Fruit)5).GetDescription());
        }

        [Fact]
        public void ContainerHoldsSharedInstancesAndDisposesThem()
        {
            var container = new MyIocContainer();
            Resource a = new Resource(), b = new Resource(), c = new Resource();
            container.Register(a);
            Assert.Same(a, container.Get<Resource>());
            container.Register(b);
            // A second instance of the same type is added after the first rather than replacing
            // it, and GetAll returns them in registration order.
            Assert.Equal(new[] { a, b }, container.GetAll<Resource>());
            // The explicit type argument files c under IDisposable, so it is kept apart from a and
            // b, which sit under Resource.
            container.Register<IDisposable>(c);
            Assert.Equal(new[] { c }, container.GetAll<IDisposable>());

            container.Dispose();
            Assert.True(a.Disposed && b.Disposed && c.Disposed);
            // After Dispose the registrations are gone, so a lookup no longer finds the type.
            Assert.Throws<KeyNotFoundException>(() => container.Get<Resource>());
        }

        [Fact]
        public void GetRefusesATypeRegisteredTwice()
        {
            var container = new MyIocContainer();
            container.Register("a");
            container.Register("b");
            // Get wants exactly one instance, so two registrations of string make it throw instead
            // of choosing one.
            Assert.Throws<InvalidOperationException>(() => container.Get<string>());
        }
    }
}
