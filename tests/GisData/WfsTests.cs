/*
 * A background thread serves fixed XML answers from an HttpListener on the loopback address at a
 * random port. It chooses the answer by the "request" query value and records each value. The
 * first test goes through WfsLayerProvider. The second calls WFSClient's non-public
 * RetrieveFeatures through reflection. Dispose closes the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Core.Layers.DataProviders;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.GisData
{
    /// <summary>
    /// The WFS client reads the capabilities, a DescribeFeatureType and a GetFeature response that
    /// the test hands out on the loopback address.
    /// </summary>
    public class WfsTests : IDisposable
    {
        /// <summary>
        /// Lists one feature type with a Name and one with only a Title. Only the named type is
        /// expected back from GetFeatureClasses.
        /// </summary>
        private const string Capabilities =
            "<wfs:WFS_Capabilities version=\"1.0.0\" xmlns:wfs=\"http://www.opengis.net/wfs\" xmlns=\"http://www.opengis.net/wfs\">" +
            "<FeatureTypeList><FeatureType><Name>topp:roads</Name></FeatureType><FeatureType><Title>no name</Title></FeatureType></FeatureTypeList>" +
            "</wfs:WFS_Capabilities>";

        /// <summary>
        /// Two elements carry a type attribute; "inline" defines its type in a nested simpleType.
        /// </summary>
        private const string DescribeFeatureType =
            "<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:gml=\"http://www.opengis.net/gml\">" +
            "<xsd:complexType name=\"roadsType\"><xsd:complexContent><xsd:extension base=\"gml:AbstractFeatureType\"><xsd:sequence>" +
            "<xsd:element name=\"the_geom\" type=\"gml:MultiLineStringPropertyType\"/><xsd:element name=\"label\" type=\"xsd:string\"/>" +
            "<xsd:element name=\"inline\"><xsd:simpleType><xsd:restriction base=\"xsd:string\"/></xsd:simpleType></xsd:element>" +
            "</xsd:sequence></xsd:extension></xsd:complexContent></xsd:complexType></xsd:schema>";

        /// <summary>
        /// Holds three members: a roads feature with a line, a roads feature with no geometry, and
        /// a rivers feature whose type the capabilities don't list. Only the first is expected
        /// back.
        /// </summary>
        private const string GetFeature =
            "<wfs:FeatureCollection xmlns:wfs=\"http://www.opengis.net/wfs\" xmlns:gml=\"http://www.opengis.net/gml\" xmlns:topp=\"http://www.openplans.org/topp\">" +
            "<gml:featureMember><topp:roads><topp:the_geom><gml:LineString><gml:coordinates>4.5,52.1 4.6,52.2</gml:coordinates></gml:LineString></topp:the_geom>" +
            "<topp:label>A4</topp:label></topp:roads></gml:featureMember>" +
            "<gml:featureMember><topp:roads><topp:label>no shape</topp:label></topp:roads></gml:featureMember>" +
            "<gml:featureMember><topp:rivers><topp:label>other type</topp:label></topp:rivers></gml:featureMember>" +
            "</wfs:FeatureCollection>";

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _requests = new List<string>();
        private readonly string _url;

        public WfsTests()
        {
            // Next returns a value from 20000 up to but not including 40000.
            var port = new Random().Next(20000, 40000);
            _url = "http://127.0.0.1:" + port + "/wfs";
            // HttpListener needs its prefixes to end with "/".
            _listener.Prefixes.Add(_url + "/");
            _listener.Start();
            // A background thread doesn't keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives. It throws once the listener is
                    // closed, and returning then ends the loop.
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The value must match exactly. Any other value, a missing one included, gets the
                // GetFeature answer.
                var request = context.Request.QueryString["request"];
                // The list is shared with the test thread, which reads it under the same lock.
                lock (_requests) _requests.Add(request);
                var body = request == "GetCapabilities" ? Capabilities : request == "DescribeFeatureType" ? DescribeFeatureType : GetFeature;
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        [Fact]
        public void DescribeFeatureTypeGivesTheFeatureClassProperties()
        {
            var provider = new WfsLayerProvider(null, _url);

            Assert.True(provider.Connect());

            Assert.Equal(new[] { "topp:roads" }, provider.GetFeatureClasses(null));
            // Only elements named with a type count; the one typed inline is left out.
            Assert.Equal(new[] { "the_geom", "label" }, provider.GetPropertiesForFeatureClass(null, "topp:roads"));
            // The schema is expected to be "topp", the prefix of the feature type's name.
            Assert.Equal("topp", provider.Schema);
        }

        [Fact]
        public void GetFeatureGivesFeaturesOfTheKnownTypesWithAGeometry()
        {
            var client = new WFSClient.WFSClient(new Uri(_url));
            // The method is found by name and by its exact parameter type. If either changes,
            // retrieve is null and the Invoke call below throws.
            var retrieve = typeof(WFSClient.WFSClient).GetMethod("RetrieveFeatures", BindingFlags.Instance | BindingFlags.NonPublic,
                null, new[] { typeof(IEnumerable<WFSClient.FeatureType>) }, null);

            var features = ((IEnumerable<Feature>)retrieve.Invoke(client, new object[] { client.FeatureTypes })).ToList();

            var feature = Assert.Single(features);
            var line = Assert.IsType<LineString>(feature.Geometry);
            Assert.Equal(new Coordinate(4.6, 52.2), line.EndPoint.Coordinate);
            Assert.Equal("A4", feature.Attributes["label"]);
            // Checks that a GetFeature request reached the server. The lock is needed because the
            // serving thread adds to the list.
            lock (_requests) Assert.Contains("GetFeature", _requests);
        }
    }
}
