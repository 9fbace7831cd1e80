/*
 * Tests Rsp results. A failure's Check throws an Exception with the situation as message and the
 * cause as inner exception. A failed typed value cannot be read, and success passes Check and
 * returns itself.
 */
using System;
using Xunit;

namespace FoundationStone.Tests
{
    public class RspTests
    {
        [Fact]
        public void FailureCheckThrowsTheSituationWithTheCause()
        {
            var cause = new TimeoutException("no answer");
            var exc = Assert.Throws<Exception>(() => Rsp.Failure("axis stuck", cause).Check());
            Assert.Equal("axis stuck", exc.Message);
            Assert.Same(cause, exc.InnerException);
            // Text form joins the situation and the cause's message with "->".
            Assert.Equal("axis stuck->no answer", Rsp.Failure("axis stuck", cause).ToString());
        }

        [Fact]
        public void FailedValueCannotBeRead()
        {
            var res = RspT.Failure<int>("no position");
            // Reading Val of a failure throws with the failure message.
            var exc = Assert.Throws<Exception>(() => res.Val);
            Assert.Equal("no position", exc.Message);
        }

        [Fact]
        public void SuccessPassesItsCheck()
        {
            Assert.Equal("成功", Rsp.Success().ToString());
            Assert.True(Rsp.Success().Check().Suc);
            // Check returns the result, so Val can be read in the same expression.
            Assert.Equal(7, RspT.Success(7).Check().Val);
        }
    }
}
