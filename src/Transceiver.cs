/*
 * Performs the application's HTTP transfers and reports each outcome as an IOperationResult. Every
 * WebClient is built from the shared Configuration singleton's proxy settings. SendReceive picks a
 * private download or upload routine by SendReceiveType and passes its params array to it by
 * position. Most downloads decode the reply as ASCII, cut it at the four-character text "0x1A",
 * and treat "Transient Error" or "Runtime Error" as a server failure whose first line becomes the
 * message. Binary replies begin with Int64 length headers read by BitConverter, and uploads must
 * get back a first line of "SUCCESS".
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.IO.Compression;
using Common;
using Navigator.Common;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Navigator
{
    /// <summary>
    /// Declares no fields, so the only state shared between calls is the process-wide
    /// ServicePointManager setting and the Configuration singleton; each operation builds a fresh
    /// WebClient.
    /// </summary>
    public static class Transceiver
    {
        /// <summary>
        /// Chooses one of three proxy modes in order. An explicit host and port are used when
        /// IsProxyEnabled is set; no proxy is used when ProxyType is empty; otherwise the operating
        /// system proxy is used. Credentials are attached only when ProxyCredentials is set and the
        /// trimmed user name or password is non-empty.
        /// </summary>
        public static WebClient GetWebClient()
        {
            WebClient client = new WebClient();
            WebProxy proxy;
            NetworkCredential credential;
            IWebProxy webProxy;

            // Sets the process-wide protocol mask on every call, so it affects all later
            // connections in the process and not only this client; the target framework must
            // define the Tls13 value.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            if (Configuration.Instance.IsProxyEnabled)
            {
                proxy = new WebProxy(Configuration.Instance.ProxyName, Configuration.Instance.Port);

                // Example: user name "  " and password "" both trim to empty, so no credential is
                // attached and the proxy is used anonymously; user "a" with a blank password
                // yields a credential with an empty password.
                if (Configuration.Instance.ProxyCredentials && (Configuration.Instance.ProxyUserName.Trim() != string.Empty || Configuration.Instance.ProxyPassword.Trim() != string.Empty))
                {
                    credential = new NetworkCredential(Configuration.Instance.ProxyUserName.Trim(), Configuration.Instance.ProxyPassword.Trim());
                    proxy.Credentials = credential;
                }

                client.Proxy = proxy;
            }
            else if (Configuration.Instance.ProxyType == string.Empty)
            {
                // A null Proxy sends requests directly, bypassing even the system default proxy.
                client.Proxy = null;
            }
            else
            {
                webProxy = WebRequest.GetSystemWebProxy();

                if (Configuration.Instance.ProxyCredentials && (Configuration.Instance.ProxyUserName.Trim() != string.Empty || Configuration.Instance.ProxyPassword.Trim() != string.Empty))
                {
                    credential = new NetworkCredential(Configuration.Instance.ProxyUserName.Trim(), Configuration.Instance.ProxyPassword.Trim());

                    webProxy.Credentials = credential;
                }
                else
                {
                    // Without configured credentials the system proxy gets the current user's
                    // default credentials; the explicit-proxy branch above leaves Credentials
                    // unset in the same case.
                    webProxy.Credentials = CredentialCache.DefaultCredentials;
                }

                client.Proxy = webProxy;
            }

            return client;

        }

        /// <summary>
        /// Each parameter's position depends on the type. Downloads take the URL at index 0,
        /// ZIPUPLOAD takes bytes then URL, and UPLOAD takes header bytes, body bytes, then URL. A
        /// short array throws IndexOutOfRangeException while the arguments are evaluated, and the
        /// catch below turns it into a failure result.
        /// </summary>
        public static IOperationResult SendReceive(SendReceiveType type, params object[] parameters)
        {
            IOperationResult result = null;
            try
            {
                switch (type)
                {
                    case SendReceiveType.ZIPUPLOAD:
                        result = upDateFileZipUpload(parameters[0], parameters[1]);
                        break;


                    case SendReceiveType.DOWNLOAD_ACK:
                        result = DownloadAck(parameters[0]);
                        break;

                    case SendReceiveType.ZIPINFODOWNLOAD:
                        result = DownloadZipAppInfo(parameters[0]);
                        break;

                    case SendReceiveType.DOWNLOAD_FILE_LIST:
                        result = downloadFile(parameters[0]);
                        break;


                    case SendReceiveType.DOWNLOAD_FILE:
                        result = ZipDownLoad(parameters[0]);
                        break;

                    case SendReceiveType.TICKERINFO:
                        result = TickerInfo(parameters[0]);
                        break;

                    case SendReceiveType.DOWNLOAD_INBOX:
                        result = InBoxDownload(parameters[0]);
                        break;

                    case SendReceiveType.DOWNLOAD_598:
                        result = Download598(parameters[0]);
                        break;

                    case SendReceiveType.ZIPDOWNLOAD:
                        result = Download(parameters[0]);
                        break;

                    case SendReceiveType.DOWNLOADCOUNT:
                        result = DownLoadCount(parameters[0]);
                        break;

                    case SendReceiveType.UPLOAD:
                        result = FileUpLoad(parameters[0], parameters[1], parameters[2]);
                        break;

                    // An unlisted type leaves result null, so callers must handle a null return as
                    // well as a failed result.
                    default:
                        break;
                }
            }
            catch (Exception Ex)
            {
                result = new OperationResult(false);
                result.ErrorMsg = "SendReceive failed : " + Ex.Message.ToString();
            }
            return result;
        }

        /// <summary>
        /// Expects bytes 0 to 7 to hold an Int64 stored as lenData and bytes 8 to 15 an Int64
        /// compressLen, with byte 16 being one ASCII character kept as Key. The rest is the
        /// payload. Obj is returned in the order payload, lenData, initVecStr, compressLen, Key,
        /// and the payload is not passed through UnCompress here.
        /// </summary>
        private static IOperationResult Download(object url)
        {
            string urlString;

            WebClient client;
            byte[] bytesRec;
            string strRec;
            string[] splits;
            OperationResult result;
            byte[] uncompressb;
            long lenData;
            long compressLen;
            string Key;
            string initVecStr;
            OperationResult err;
            OperationResult err1;
            try
            {
                urlString = (string)url;

                client = GetWebClient();

                bytesRec = client.DownloadData(urlString);

                // Searches for the literal text "0x1A", not the control byte; example
                // "OK\r\n0x1A..." becomes "OK\r\n". The marker must appear somewhere even in a
                // binary reply, since IndexOf gives -1 otherwise and Substring throws before the
                // header is read.
                strRec = Encoding.ASCII.GetString(bytesRec);
                strRec = strRec.Substring(0, strRec.IndexOf("0x1A"));

                // Splitting on Environment.NewLine drops empty lines, so on a platform whose
                // newline is "\r\n" a reply using bare "\n" stays one element.
                splits = strRec.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                result = new OperationResult();

                // Only the text before the marker is searched, so an error phrase after it counts
                // as success.
                if (strRec.Contains("Transient Error") || strRec.Contains("Runtime Error"))
                {
                    result.Success = false;
                    result.Message = splits[0];

                }
                else
                {
                    // A reply shorter than 17 bytes makes the array size negative and throws
                    // OverflowException, which reaches the general catch as a Download Error.
                    uncompressb = new byte[bytesRec.Length - 17];

                    lenData = System.BitConverter.ToInt64(bytesRec, 0);
                    compressLen = System.BitConverter.ToInt64(bytesRec, 8);

                    Key = System.Text.Encoding.ASCII.GetString(bytesRec, 16, 1);

                    Buffer.BlockCopy(bytesRec, 17, uncompressb, 0, bytesRec.Length - 17);
                    // Reads the first compressLen payload bytes as ASCII text; example compressLen
                    // 16 takes payload bytes 0 to 15, and a value larger than the payload makes
                    // GetString throw.
                    initVecStr = System.Text.Encoding.ASCII.GetString(uncompressb, 0, Convert.ToInt32(compressLen));

                    result.Success = true;
                    result.Obj = new object[] { uncompressb, lenData, initVecStr, compressLen, Key };
                    // The whole payload is also exposed as ASCII text; bytes above 127 decode as
                    // '?'.
                    result.Message = Encoding.ASCII.GetString(uncompressb);
                }

                return result;

            }
            catch (WebException WEX)
            {
                err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }
        }

        /// <summary>
        /// Parses the trimmed text before the marker as an int count. Example: "42 \r\n0x1A" gives
        /// Message "42". Non-numeric text throws FormatException, and a missing marker makes
        /// Remove(-1) throw; both reach the general catch.
        /// </summary>
        private static IOperationResult DownLoadCount(object urlObject)
        {
            try
            {
                string url = (string)urlObject;

                WebClient wbClient = GetWebClient();

                string result = Encoding.ASCII.GetString(wbClient.DownloadData(url));

                OperationResult res = new OperationResult();

                if (result.Remove(result.IndexOf("0x1A")).Trim().Length > 0)
                {
                    int fCount = Convert.ToInt32(result.Remove(result.IndexOf("0x1A")).Trim());
                    res.Success = true;
                    res.Message = fCount.ToString();
                }
                else
                {
                    // An empty count text is a failure, and ErrorMsg is then just "Download Error"
                    // with nothing appended.
                    res.Success = false;
                    res.ErrorMsg = "Download Error" + result.Remove(result.IndexOf("0x1A")).Trim();
                    res.Message = "Download Error";
                }

                return res;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }

        }

        /// <summary>
        /// Returns the non-empty lines before the marker as a string array in Obj and leaves
        /// Message unset on success.
        /// </summary>
        private static IOperationResult DownloadZipAppInfo(object urlObject)
        {
            string url;
            WebClient wbClient;
            OperationResult result;
            byte[] bytesRec;
            string strRec;
            string[] splits;

            try
            {
                url = (string)urlObject;

                wbClient = GetWebClient();

                result = new OperationResult();

                bytesRec = wbClient.DownloadData(url);

                strRec = Encoding.ASCII.GetString(bytesRec);
                strRec = strRec.Substring(0, strRec.IndexOf("0x1A"));

                splits = strRec.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                if (strRec.Contains("Transient Error") || strRec.Contains("Runtime Error"))
                {
                    result.Success = false;
                    result.Message = splits[0];
                }
                else
                {
                    result.Success = true;
                    result.Obj = splits;
                }

                return result;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }
        }

        /// <summary>
        /// Parses the same way as DownloadZipAppInfo and returns the lines in Obj; a server error
        /// phrase yields a failure whose Message is the first line.
        /// </summary>
        private static IOperationResult downloadFile(object urlObject)
        {
            try
            {
                string url = (string)urlObject;

                WebClient wbClient = GetWebClient();

                string result = Encoding.ASCII.GetString(wbClient.DownloadData(url));
                result = result.Substring(0, result.IndexOf("0x1A"));

                string[] splits = result.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                if (result.Contains("Transient Error") || result.Contains("Runtime Error"))
                {
                    OperationResult badresult = new OperationResult(false);
                    badresult.Message = splits[0];
                    return badresult;
                }

                OperationResult res = new OperationResult(true);
                res.Obj = splits;
                return res;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }

        }

        /// <summary>
        /// Expects a 16-byte header of two Int64 values, sizeData and compressLen, followed by the
        /// payload. Their sum is passed to UnCompress as the length. Example: sizeData 10 and
        /// compressLen 5 return the first 15 payload bytes. A sum larger than the payload throws
        /// inside UnCompress and becomes a general Download Error.
        /// </summary>
        private static IOperationResult ZipDownLoad(object urlObject)
        {
            try
            {
                string url = (string)urlObject;

                WebClient wbClient = GetWebClient();

                byte[] brSize = wbClient.DownloadData(url);

                string strSize = Encoding.ASCII.GetString(brSize);
                strSize = strSize.Substring(0, strSize.IndexOf("0x1A"));

                string[] splits = strSize.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                OperationResult result = new OperationResult();

                if (strSize.Contains("Transient Error") || strSize.Contains("Runtime Error"))
                {

                    result.Success = false;
                    result.Message = splits[0];
                    return result;
                }

                // A reply shorter than 16 bytes gives a negative size here and throws before any
                // header value is read.
                byte[] output = new byte[brSize.Length - 16];

                long sizeData = BitConverter.ToInt64(brSize, 0);
                long compressLen = BitConverter.ToInt64(brSize, 8);

                Buffer.BlockCopy(brSize, 16, output, 0, brSize.Length - 16);

                byte[] uncompressedBytes = Transceiver.UnCompress(output, (sizeData + compressLen));


                result.Success = true;
                // Obj order is bytes, sizeData, compressLen; callers read them by position and
                // must cast the longs back.
                result.Obj = new object[3] { uncompressedBytes, sizeData, compressLen };
                result.Message = Encoding.ASCII.GetString(uncompressedBytes);

                return result;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }

        }

        /// <summary>
        /// Expects an 8-byte Int64 length followed by the payload and returns only the bytes from
        /// UnCompress in Obj. Message is left unset on success.
        /// </summary>
        private static IOperationResult InBoxDownload(object url)
        {
            string urlString;

            WebClient client;
            byte[] bytesRec;
            string strRec;
            string[] splits;
            OperationResult result;
            byte[] uncompressb;

            try
            {
                urlString = (string)url;

                client = GetWebClient();

                bytesRec = client.DownloadData(urlString);

                strRec = Encoding.ASCII.GetString(bytesRec);
                strRec = strRec.Substring(0, strRec.IndexOf("0x1A"));

                splits = strRec.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                result = new OperationResult();

                if (strRec.Contains("Transient Error") || strRec.Contains("Runtime Error"))
                {
                    result.Success = false;
                    result.Message = splits[0];

                }
                else
                {
                    uncompressb = new byte[bytesRec.Length - 8];

                    // lenMsg must be between 0 and the payload length, or UnCompress throws
                    // ArgumentOutOfRangeException. Example: a 100-byte payload with lenMsg 40
                    // returns its first 40 bytes.
                    long lenMsg = BitConverter.ToInt64(bytesRec, 0);
                    Buffer.BlockCopy(bytesRec, 8, uncompressb, 0, bytesRec.Length - 8);
                    byte[] uncompressedBytes = Transceiver.UnCompress(uncompressb, lenMsg);

                    result.Success = true;
                    result.Obj = uncompressedBytes;
                }
                return result;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }
        }

        /// <summary>
        /// Uses the same 8-byte length header and result shape as InBoxDownload.
        /// </summary>
        private static IOperationResult Download598(object url)
        {
            string urlString;

            WebClient client;
            byte[] bytesRec;
            string strRec;
            string[] splits;
            OperationResult result;
            byte[] uncompressb;

            try
            {
                urlString = (string)url;

                client = GetWebClient();

                bytesRec = client.DownloadData(urlString);

                strRec = Encoding.ASCII.GetString(bytesRec);
                strRec = strRec.Substring(0, strRec.IndexOf("0x1A"));

                splits = strRec.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                result = new OperationResult();

                if (strRec.Contains("Transient Error") || strRec.Contains("Runtime Error"))
                {
                    result.Success = false;
                    result.Message = splits[0];

                }
                else
                {
                    uncompressb = new byte[bytesRec.Length - 8];

                    long lenMsg = BitConverter.ToInt64(bytesRec, 0);

                    Buffer.BlockCopy(bytesRec, 8, uncompressb, 0, bytesRec.Length - 8);
                    byte[] uncompressedBytes = Transceiver.UnCompress(uncompressb, lenMsg);
                    result.Success = true;
                    result.Obj = uncompressedBytes;
                }
                return result;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }


        }

        /// <summary>
        /// Joins header and body into one buffer and GZip-compresses it with Compress before
        /// posting. Success needs the reply's first non-empty line to equal "SUCCESS" exactly. The
        /// reply is not cut at the "0x1A" marker, so any trailing text stays part of it.
        /// </summary>
        private static IOperationResult FileUpLoad(object headerBytes, object fileBytes, object url)
        {
            Byte[] header;
            Byte[] body;
            Byte[] bytesToSend;
            WebClient wbClient;
            String answer;
            OperationResult result;

            try
            {
                header = (byte[])headerBytes;
                body = (byte[])fileBytes;

                wbClient = GetWebClient();

                UriBuilder urlBuld = new UriBuilder((string)url);

                // Header comes first, so the receiver can find the body only from the header's own
                // length or content.
                byte[] combined = new byte[header.Length + body.Length];
                Buffer.BlockCopy(header, 0, combined, 0, header.Length);
                Buffer.BlockCopy(body, 0, combined, header.Length, body.Length);

                bytesToSend = Compress(combined);

                byte[] bytesResult = wbClient.UploadData(urlBuld.Uri, bytesToSend);

                answer = Encoding.ASCII.GetString(bytesResult);

                string[] splits = answer.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                if (answer.Contains("Runtime Error") || answer.Contains("Transient Error"))
                {
                    result = new OperationResult(false);
                    // Splits with StringSplitOptions.None so an empty first line gives an empty
                    // message. Example: "Transient Error: disk full\r\n..." becomes ": disk full".
                    result.Message = answer.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None)[0].Replace("Transient Error", string.Empty);
                    return result;
                }

                // An empty reply leaves splits empty, so indexing it throws and the general catch
                // reports an Upload Error.
                if (splits[0] != "SUCCESS")
                {
                    result = new OperationResult(false);
                    result.ErrorMsg = "Upload Error : " + answer;
                    result.Message = "Download Error";
                    return result;
                }

                result = new OperationResult(true);
                return result;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Upload Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Upload Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Upload Error : " + EX.Message.ToString();
                err1.Message = "Upload Error";
                return err1;
            }
        }

        /// <summary>
        /// Posts the bytes exactly as given, with no compression, so callers must supply an already
        /// packed payload. Success needs the first non-empty reply line to equal "SUCCESS"; a
        /// server error returns that line unchanged as the message.
        /// </summary>
        private static IOperationResult upDateFileZipUpload(object fileBytes, object url)
        {
            Byte[] bytesToSend;
            WebClient wbClient;
            String answer;
            OperationResult result;

            try
            {
                bytesToSend = (byte[])fileBytes;

                wbClient = GetWebClient();


                UriBuilder urlBuld = new UriBuilder((string)url);

                byte[] bytesResult = wbClient.UploadData(urlBuld.Uri, bytesToSend);

                answer = Encoding.ASCII.GetString(bytesResult);

                string[] splits = answer.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                if (answer.Contains("Runtime Error") || answer.Contains("Transient Error"))
                {
                    result = new OperationResult(false);
                    result.Message = splits[0];
                    return result;
                }
                else
                {
                    if (splits[0] == "SUCCESS")
                    {
                        result = new OperationResult(true);
                        return result;
                    }
                    else
                    {
                        result = new OperationResult(false);
                        result.ErrorMsg = "Upload Error : " + answer;
                        result.Message = "Download Error";
                        return result;
                    }
                }
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Upload Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Upload Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Upload Error : " + EX.Message.ToString();
                err1.Message = "Upload Error";
                return err1;
            }

        }

        /// <summary>
        /// Checks only for "Transient Error", not "Runtime Error". On success it returns the whole
        /// decoded reply, including any "0x1A" marker text, as a string in Obj. The failure result
        /// carries no message.
        /// </summary>
        private static IOperationResult DownloadAck(object urlObject)
        {
            try
            {
                string url = (string)urlObject;

                WebClient wbClient = GetWebClient();

                string result = Encoding.ASCII.GetString(wbClient.DownloadData(url));

                if (result.Contains("Transient Error"))
                {
                    OperationResult badresult = new OperationResult(false);
                    return badresult;
                }

                OperationResult oresult = new OperationResult(true);
                oresult.Obj = result;
                return oresult;
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Download Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Download Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Download Error : " + EX.Message.ToString();
                err1.Message = "Download Error";
                return err1;
            }
        }

        /// <summary>
        /// Public, so it can be called directly as well as through SendReceive. A reply containing
        /// "Transient Error" fails with no message. A reply without the marker fails with a fixed
        /// message. Otherwise Obj holds the text before the marker.
        /// </summary>
        public static IOperationResult TickerInfo(object urlObject)
        {

            string result = null;

            try
            {
                string url = (string)urlObject;

                WebClient wbClient = GetWebClient();


                result = Encoding.ASCII.GetString(wbClient.DownloadData(url));

                if (result.Contains("Transient Error"))
                {
                    OperationResult badresult = new OperationResult(false);
                    return badresult;
                }

                OperationResult oresult = new OperationResult(true);

                if (result.Contains("0x1A"))
                {
                    result = result.Remove(result.IndexOf("0x1A"));
                    oresult.Obj = result;
                    return oresult;
                }
                else
                {
                    OperationResult oresultb = new OperationResult(false);
                    oresultb.Message = "Error in ticker file upload";
                    return oresultb;
                }
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Ticker Error : Given address was not found or Not a valid server.Please retry. " + WEX.Message.ToString();
                err.Message = "Ticker Error";
                return err;
            }
            catch (Exception EX)
            {
                OperationResult err1 = new OperationResult(false);
                err1.ErrorMsg = "Ticker Error : " + EX.Message.ToString();
                err1.Message = "Ticker Error";
                return err1;
            }

        }

        /// <summary>
        /// Produces a standard GZip stream in memory. The GZipStream is opened with leaveOpen true
        /// so the MemoryStream survives its disposal. ToArray is called only after the inner using
        /// ends, because disposing the GZipStream writes the final block and trailer; reading
        /// earlier would return an incomplete stream.
        /// </summary>
        public static byte[] Compress(byte[] uncompressedBytes)
        {
            byte[] comp;

            using (var st = new MemoryStream())
            {
                using (GZipStream zipSt = new GZipStream(st, CompressionMode.Compress, true))
                {
                    zipSt.Write(uncompressedBytes, 0, uncompressedBytes.Length);
                }

                comp = st.ToArray();
            }

            return comp;

        }

        /// <summary>
        /// Does not inflate data; it returns a copy of the first uncompressedLength bytes. A null
        /// input throws ArgumentNullException, and a length below 0 or above the input size throws
        /// ArgumentOutOfRangeException. Example: 100 input bytes with length 40 give bytes 0 to 39.
        /// </summary>
        public static byte[] UnCompress(byte[] compressedBytes, long uncompressedLength)
        {
            if (compressedBytes == null)
            {
                throw new ArgumentNullException(nameof(compressedBytes));
            }

            if (uncompressedLength < 0 || uncompressedLength > compressedBytes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(uncompressedLength));
            }

            byte[] uncomp = new byte[uncompressedLength];

            // The range check above bounds the length by an array length, so the conversion to
            // Int32 cannot overflow.
            Buffer.BlockCopy(compressedBytes, 0, uncomp, 0, Convert.ToInt32(uncompressedLength));

            return uncomp;
        }

        public static void GetUploadStatus(object urlObject)
        {
            WebClient wbClient = GetWebClient();
        }

        /// <summary>
        /// Returns the reply text in Message, cut at the "0x1A" marker when present, and treats
        /// only "Transient Error" as failure. Unlike the other routines, it rethrows web and other
        /// exceptions to the caller instead of returning a failed result.
        /// </summary>
        public static OperationResult CheckLoginStatus(object urlObject)
        {
            try
            {
                string url = (string)urlObject;
                WebClient wbClient = GetWebClient();

                string result = Encoding.ASCII.GetString(wbClient.DownloadData(url));

                // The marker is optional here; without it the whole decoded reply is kept.
                if (result.Contains("0x1A"))
                {
                    result = result.Remove(result.IndexOf("0x1A"));
                }

                if (result.Contains("Transient Error"))
                {
                    OperationResult badresult = new OperationResult(false);
                    badresult.ErrorMsg = "Transient Error : " + result;
                    badresult.Message = result;
                    return badresult;
                }
                else
                {
                    OperationResult gresult = new OperationResult(true);

                    gresult.Message = result;
                    return gresult;
                }
            }
            catch (WebException WEX)
            {
                OperationResult err = new OperationResult(false);
                err.ErrorMsg = "Login Error : Given address was not found or Not a valid server.Please retry; "
                    + Environment.NewLine + WEX.Message.ToString();
                err.Message = "Login Error : Given address was not found or Not a valid server.Please retry; ";
                throw WEX;
            }
            catch (Exception EX)
            {
                OperationResult loginError = new OperationResult(false);
                loginError.ErrorMsg = "Login Error : OverAll Exception " + EX.Message.ToString();
                loginError.Message = "Login Error : while login process";
                throw EX;
            }
        }
    }
}
