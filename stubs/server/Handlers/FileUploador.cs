// Stand-in for the app's server: fileUploador (src/Services/Sw2/FileUploader.cs), the multipart upload of the
// report input (imageType 2) and the survey screens (imageType 1: the answer's photo, SurveyInput.ImageUploaded), and
// uploadedFile, which hands a kept file back.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace CyvoBex.Server.Handlers;

/// <summary>One file received by fileUploador, kept at Path under the store's WorkDir.</summary>
public sealed class UploadedFile
{
    public int Id { get; set; }
    public string Sw2UserId { get; set; }
    public int ImageType { get; set; }
    public string Code1 { get; set; }
    public string Code2 { get; set; }
    public string Code3 { get; set; }
    public string Comment { get; set; }
    public string FileName { get; set; }
    public string Path { get; set; }
}

public static class FileUploador
{
    /// <summary>
    /// fileUploador (multipart/form-data): sw2UserId, deviceLanguage, then per file imageType, code1, code2, code3,
    /// comment (each optional but imageType and code1) followed by the file part. Each file is kept in
    /// WorkDir/uploads/{imageType}/{code1}/{code2}/{code3}/ and recorded in the store's Uploads; a report's file
    /// (imageType 2: code1 the document number, code2 the file number) also becomes that report's file.
    /// </summary>
    public static object Handle(Req r)
    {
        var request = r.Http.Request;
        if (!request.HasFormContentType || !MediaTypeHeaderValue.TryParse(request.ContentType, out var type)
            || HeaderUtilities.RemoveQuotes(type.Boundary).Value is not { Length: > 0 } boundary)
            return Results.BadRequest();
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;

        // The fields belong to the file part that follows them, so the parts are read in their order.
        request.Body.Position = 0;
        var reader = new MultipartReader(boundary, request.Body);
        var fields = new Dictionary<string, string>();
        var kept = new List<UploadedFile>();
        while (reader.ReadNextSectionAsync().GetAwaiter().GetResult() is { } section)
        {
            if (!ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var disposition))
                continue;
            if (!disposition.IsFileDisposition())
            {
                fields[HeaderUtilities.RemoveQuotes(disposition.Name).Value ?? ""] = section.ReadAsStringAsync().GetAwaiter().GetResult();
                continue;
            }
            var fileName = Path.GetFileName(HeaderUtilities.RemoveQuotes(disposition.FileName).Value ?? "file");
            var file = new UploadedFile
            {
                Id = r.Store.Uploads.Count + 1,
                Sw2UserId = who.Sw2UserId,
                ImageType = int.TryParse(fields.GetValueOrDefault("imageType"), out var imageType) ? imageType : 0,
                Code1 = fields.GetValueOrDefault("code1"),
                Code2 = fields.GetValueOrDefault("code2"),
                Code3 = fields.GetValueOrDefault("code3"),
                Comment = fields.GetValueOrDefault("comment"),
                FileName = fileName,
            };
            var dir = Path.Combine(new[] { r.Store.WorkDir, "uploads", file.ImageType.ToString() }
                .Concat(new[] { file.Code1, file.Code2, file.Code3 }.Select(c => string.IsNullOrEmpty(c) ? "-" : Path.GetFileName(c)))
                .ToArray());
            Directory.CreateDirectory(dir);
            file.Path = Path.Combine(dir, fileName);
            using (var output = File.Create(file.Path))
                section.Body.CopyToAsync(output).GetAwaiter().GetResult();
            r.Store.Uploads.Add(file);
            kept.Add(file);
            foreach (var key in new[] { "imageType", "code1", "code2", "code3", "comment" })
                fields.Remove(key);
        }

        foreach (var file in kept.Where(f => f.ImageType == 2))
        {
            var report = r.Store.Sw2.Report(file.Code1);
            if (report == null || string.IsNullOrEmpty(file.Code2))
                continue;
            if (report.Fields["appFileList"] is not JsonArray files)
                report.Fields["appFileList"] = files = new JsonArray();
            var slot = Sw2Reports.Slot(r.Store.Sw2, files, file.Code2);
            slot["appFileName"] = file.FileName;
            slot["appFilePath"] = Address(r, file.Id);
            if (!string.IsNullOrEmpty(file.Comment))
                slot["appFileComment"] = file.Comment;
        }
        foreach (var file in kept.Where(f => f.ImageType == 1))
            SurveyInput.ImageUploaded(r, file, $"{request.Scheme}://{request.Host}/{r.Base}/uploadedFile.php?id={file.Id}");
        return Codes.Reply(Codes.OK);
    }

    /// <summary>The address uploadedFile hands the kept file back at (reportDetail's appFilePath, constructionDetail's sekoPhotoPath).</summary>
    public static string Address(Req r, int id) => $"{r.Http.Request.Scheme}://{r.Http.Request.Host}/{r.Base}/uploadedFile.php?id={id}";

    /// <summary>uploadedFile: id -> the file kept under that number (the address reportDetail gives as appFilePath).</summary>
    public static object Download(Req r)
    {
        var file = r.Store.Uploads.FirstOrDefault(f => f.Id == r.Int("id"));
        if (file == null || !File.Exists(file.Path))
            return Results.NotFound();
        if (!new FileExtensionContentTypeProvider().TryGetContentType(file.FileName, out var contentType))
            contentType = "application/octet-stream";
        return Results.File(File.ReadAllBytes(file.Path), contentType, file.FileName);
    }
}
