/*
 * Tests module cards: lookup by module name, by marked class, and through the calling class's
 * collector. An unknown name throws KeyNotFoundException, and cards already loaded keep the same
 * instance when the cards are initialized again.
 */
using System;
using System.Collections.Generic;
using FoundationStone.Information;
using FoundationStone.ModelManagement;
using Xunit;

namespace FoundationStone.Tests
{
    // 名片和信息中枢为整个进程共用,用到它们的测试类同属一个串行的集合
    [Collection("Cards")]
    public class ModelIDCardTests
    {
        [Fact]
        public void CardsAreFoundByNameMarkAndCallingClass()
        {
            ModelIDCard.InitializeCard();
            Assert.IsType<TestCardB>(ModelIDCard.GetCardWithName("TestB"));
            // Finds the card through the ModelMark on ModuleA.
            Assert.IsType<TestCardA>(ModelIDCard.GetCardWithClass(typeof(ModuleA)));

            string tag = Guid.NewGuid().ToString();
            var broadcaster = InformationFactory.CreateBroadcaster();
            ModuleA.CreateCollector().Info(tag);
            // The collector takes its card from the class it is created in, so the received item
            // carries TestCardA.
            Assert.IsType<TestCardA>(Assert.Single(Hub.Receive(broadcaster, tag, 1)).Model);
        }

        [Fact]
        public void UnknownModuleNameIsNotFound()
        {
            ModelIDCard.InitializeCard();
            Assert.Throws<KeyNotFoundException>(() => ModelIDCard.GetCardWithName("NoSuchModule"));
            // Creating a collector for an unknown module fails the same way as the lookup.
            Assert.Throws<KeyNotFoundException>(() => InformationFactory.CreateCollector("NoSuchModule"));
        }

        [Fact]
        public void CardsOfAnAssemblyStayWhenAnotherIsInitialized()
        {
            ModelIDCard.InitializeCard();
            var card = ModelIDCard.GetCardWithName("TestA");
            // Initializing again, for this assembly or the default, must not replace the TestA
            // card that was already loaded.
            ModelIDCard.InitializeCard(typeof(ModelIDCard).Assembly);
            ModelIDCard.InitializeCard();
            Assert.Same(card, ModelIDCard.GetCardWithName("TestA"));
        }
    }
}
