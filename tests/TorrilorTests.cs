using TORRILOR;
using TORRILOR.Gateway;
using Xunit;

namespace Tests
{
    public class TorrilorTests
    {
        [Fact]
        public void ConnectToDemoGatewayAndDisconnect()
        {
            DemoGateway.ConnectDemo(cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            Assert.True(cTORRILOR.m_gateway.Valid);
            Assert.Equal(1, cTORRILOR.m_gateway.NumOutputsSupported);
            Assert.True(cTORRILOR.DisconnectFromDevice());
            Assert.False(cTORRILOR.IsConnected());
        }
    }
}
