<%@ WebHandler Language="C#" Class="ExcelHandler" %>

using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using CydeDex.utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// 示例：每个请求交给一个 ExcelHelper 方法，以文本写回其结果
/// </summary>
public class ExcelHandler : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        HttpRequest req = context.Request;
        context.Response.ContentType = "text/plain";
        string result;
        try
        {
            switch (req["job"])
            {
                case "upload":
                    result = ExcelHelper.UploadFile(context);
                    break;
                case "read":
                    result = JsonConvert.SerializeObject(ExcelHelper.ReadXlsxToDataTable(req["path"]));
                    break;
                case "export":
                    result = ExcelHelper.Export(Table(req), req["title"] ?? "", req["hidden"] ?? "");
                    break;
                case "merged":
                    result = ExcelHelper.Export(Table(req), JsonConvert.DeserializeObject<List<string>>(req["ranges"]));
                    break;
                case "json":
                    result = ExcelHelper.Export(JArray.Parse(req["rows"]), Columns(req), req["title"] ?? "");
                    break;
                case "list":
                    result = ExcelHelper.Export(JsonConvert.DeserializeObject<List<JArray>>(req["lists"]), Columns(req), JObject.Parse(req["total"]), req["title"] ?? "");
                    break;
                case "rowwise":
                    result = ExcelHelper.Export1(JArray.Parse(req["rows"]), Columns(req), req["title"] ?? "");
                    break;
                default:
                    result = "job: upload, read, export, merged, json, list, rowwise";
                    break;
            }
        }
        catch (Exception ex)
        {
            result = ex.Message;
        }
        context.Response.Write(result);
    }

    /// <summary>
    /// JSON 行转为 DataTable，表名即工作表名（NPOI 不接受空名）
    /// </summary>
    private static DataTable Table(HttpRequest req)
    {
        DataTable dt = JsonConvert.DeserializeObject<DataTable>(req["rows"]);
        dt.TableName = req["sheet"] ?? "Sheet1";
        return dt;
    }

    private static string[,] Columns(HttpRequest req)
    {
        return JsonConvert.DeserializeObject<string[,]>(req["columns"]);
    }
}
