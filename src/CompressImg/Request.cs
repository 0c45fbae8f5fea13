/*
 * Sends HTTP requests and maps the JSON replies with Newtonsoft. Each of the three methods creates
 * its own HttpClient and awaits the call. On a failed status or a null deserialization result,
 * each returns a freshly constructed object instead of null. Network errors and malformed JSON are
 * not caught here and reach the caller.
 */
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace CompressImg
{
    internal class Request
    {
        //版本
        public static async Task<Version> VGet(string url)
        {
            using HttpClient httpClient = new HttpClient();

            // 发送 GET 请求
            HttpResponseMessage response = await httpClient.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                // 读取响应内容
                string result = await response.Content.ReadAsStringAsync();
                // 将JSON响应体反序列化
                Version data = JsonConvert.DeserializeObject<Version>(result);
                // DeserializeObject yields null for a body such as the JSON literal null; that
                // case is mapped to a new Version.
                if (data == null)
                {
                    return new Version();
                }
                else
                {
                    return data;
                }
            }

            // A failed status ends up with the same new Version as a null body, so the returned
            // value alone cannot tell the two cases apart.
            return new Version();
        }
        //登录
        public static async Task<Check> Login(string url, UserPost postdata)
        {
            using HttpClient httpClient = new HttpClient();
            // 将JSON对象序列化为字符串
            string jsonData = JsonConvert.SerializeObject(postdata);
            // 创建 HTTP 内容
            var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
            // 发送 POST 请求
            HttpResponseMessage response = await httpClient.PostAsync(url, content);
            // Same flow as CheckPost: the UserPost is serialized as the UTF-8 JSON body and the
            // reply is read as a Check.
            if (response.IsSuccessStatusCode)
            {
                string result = await response.Content.ReadAsStringAsync();
                Check data = JsonConvert.DeserializeObject<Check>(result);
                if (data == null)
                {
                    return new Check();
                }
                else
                {
                    return data;
                }
            }
            else
            {
                return new Check();
            }
        }
        //post校验token
        public static async Task<Check> CheckPost(string url, Token postdata)
        {
            using HttpClient httpClient = new HttpClient();

            // 将JSON对象序列化为字符串
            string jsonData = JsonConvert.SerializeObject(postdata);
            // 创建 HTTP 内容
            var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
            // 发送 POST 请求
            HttpResponseMessage response = await httpClient.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                // 读取响应内容
                string result = await response.Content.ReadAsStringAsync();
                // 将JSON响应体反序列化为 Check 类的实例
                Check data = JsonConvert.DeserializeObject<Check>(result);
                if (data == null)
                {
                    return new Check();
                }
                else
                {
                    return data;
                }
            }
            else
            {
                // Non-success status codes return a new Check rather than throwing.
                return new Check();
            }
        }
    }
}
