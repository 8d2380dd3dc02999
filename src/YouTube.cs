/*
 * Uploads a video to YouTube by driving its web forms over HTTP. YouTubeVideo holds and validates
 * the upload metadata, and YouTube logs in and performs the upload. All requests share one
 * CookieContainer, so Login must succeed before UploadVideo, because the token and form requests
 * rely on the session cookies that Login stores. UploadVideo scrapes a session token from the
 * upload page, then posts the metadata as multipart form data to learn the real upload URL and an
 * addresser value. It then hands the file and the amended field list to HttpFileUpload and checks
 * the returned page for a completion heading.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace TubeCast
{

/// <summary>
/// Thrown by YouTubeVideo.filepath when the file is 104857600 bytes (100 × 1024 × 1024) or larger.
/// </summary>
public class VideoTooBigException : Exception
{
    public VideoTooBigException()
        : base("Video is over 100MB in size.")
    {
    }
}

/// <summary>
/// Thrown when a category name is not one of the keys registered in the YouTubeVideo constructor;
/// the message carries the rejected text.
/// </summary>
public class InvalidCategoryException : Exception
{
    public InvalidCategoryException(string category)
        : base("Invalid category: " + category)
    {
    }
}

/// <summary>
/// Thrown when a language is not one of the registered codes; the check is against codes such as
/// "EN", so a name like "English" is rejected.
/// </summary>
public class InvalidLanguageException : Exception
{
    public InvalidLanguageException(string language)
        : base("Invalid language: " + language)
    {
    }
}

/// <summary>
/// This and the next three exceptions are thrown by the matching YouTubeVideo setters when the
/// given text is not one of that setting's full option sentences.
/// </summary>
public class InvalidRatingsException : Exception
{
    public InvalidRatingsException(string ratings)
        : base("Invalid ratings value: " + ratings)
    {
    }
}

public class InvalidEmbeddingException : Exception
{
    public InvalidEmbeddingException(string embedding)
        : base("Invalid embedding value: " + embedding)
    {
    }
}

public class InvalidCommentsException : Exception
{
    public InvalidCommentsException(string comments)
        : base("Invalid comments value: " + comments)
    {
    }
}

public class InvalidVidRespException : Exception
{
    public InvalidVidRespException(string VidResp)
        : base("Invalid VidResp value: " + VidResp)
    {
    }
}

/// <summary>
/// Upload metadata whose choice properties accept only the descriptive option text registered in
/// the constructor; each exposes the short code the upload form needs through a read-only *_value
/// companion.
/// </summary>
public class YouTubeVideo
{
    // languages
    StringDictionary languages = new StringDictionary();
    // categories
    Dictionary<string, int> categories = new Dictionary<string, int>();

    // video response settings
    Dictionary<string, string> vidresp_ = new Dictionary<string, string>();
    // comments settings
    Dictionary<string, string> comments_ = new Dictionary<string, string>();
    // ratings settings
    Dictionary<string, string> ratings_ = new Dictionary<string, string>();
    // embedding settings
    Dictionary<string, string> embedding_ = new Dictionary<string, string>();

    // video_title
    public string title;
    // video description
    public string description;
    // tags
    public string tags;

    /// <summary>
    /// Stays 0 until category is set successfully, so an upload without a category sends "0".
    /// </summary>
    public int category_value
    {
        get { return _category_value;}
    }
    public string category
    {
        get { return _category; }
        // Looks the display name up in categories; e.g. "Comedy" stores 23 here. The code is
        // written before the name, and both are written only on success, so a rejected value
        // leaves the previous pair unchanged.
        set
        {
            if (categories.ContainsKey(value))
            {
                _category_value = categories[value];
                _category = value;
            }
            else
            {
                throw new InvalidCategoryException(value);
            }
        }
    }
    public string comments_value
    {
        get { return _comments_value;}
    }
    public string comments
    {
        get { return _comments; }
        // Same pattern as category: the key is the full option sentence, e.g. "No, don't allow
        // comments." yields comments_value "No". Until it is set, comments_value is null and the
        // form field goes out with an empty value.
        set
        {
            if (comments_.ContainsKey(value))
            {
                _comments_value = comments_[value];
                _comments = value;
            }
            else
            {
                throw new InvalidCommentsException(value);
            }
        }
    }

    public string ratings_value
    {
        get { return _ratings_value;}
    }
    public string ratings
    {
        get { return _ratings; }
        // Accepts only the two sentences added to ratings_; "Yes, allow this video to be rated by
        // others." maps to "Yes".
        set
        {
            if (ratings_.ContainsKey(value))
            {
                _ratings_value = ratings_[value];
                _ratings = value;
            }
            else
            {
                throw new InvalidRatingsException(value);
            }
        }
    }

    public string vidresp_value
    {
        get { return _vidresp_value;}
    }
    public string vidresp
    {
        get { return _vidresp; }
        // The approval-required sentence maps to "Kinda", not "Yes", so the three choices send
        // three distinct codes.
        set
        {
            if (vidresp_.ContainsKey(value))
            {
                _vidresp_value = vidresp_[value];
                _vidresp = value;
            }
            else
            {
                throw new InvalidVidRespException(value);
            }
        }
    }

    public string embedding_value
    {
        get { return _embedding_value;}
    }
    public string embedding
    {
        get { return _embedding; }
        // Keys are matched exactly, including case and punctuation, because the Dictionary uses
        // the default string comparer.
        set
        {
            if (embedding_.ContainsKey(value))
            {
                _embedding_value = embedding_[value];
                _embedding = value;
            }
            else
            {
                throw new InvalidEmbeddingException(value);
            }
        }
    }

    public string language
    {
        get { return _language; }
        // Validated with ContainsValue against languages, so the input must be the code ("JP"),
        // not the language name.
        set
        {
            if (languages.ContainsValue(value))
            {
                _language = value;
            }
            else
            {
                throw new InvalidLanguageException(value);
            }
        }
    }

    public string filepath
    {
        get { return _filepath; }
        // Requires an existing file below the size limit. FileInfo itself throws for malformed
        // paths, and on any failure the previous path and size are kept.
        set
        {
            FileInfo finfo = new FileInfo(value);
            if (!finfo.Exists)
            {
                throw new FileNotFoundException();
            }
            if (finfo.Length >= 104857600)
            {
                throw new VideoTooBigException();
            }
            // The cast cannot overflow because the check above keeps Length under 104857600.
            _filesize = (int)finfo.Length;
            _filepath = value;
        }
    }
    /// <summary>
    /// Meaningful only after filepath is set; it is 0 before that.
    /// </summary>
    public int filesize
    {
        get { return _filesize; }
    }

    // category_value 用Category 且 Readonly
    int _category_value;
    string _category;
    string _comments_value;
    string _comments;
    string _ratings_value;
    string _ratings;
    string _vidresp_value;
    string _vidresp;
    string _embedding_value;
    string _embedding;

    // privacy
    public string privacy = "public";
    // langauge
    string _language = "EN";
    // filepath
    string _filepath;
    // filesize (read only after assigning file path)
    int _filesize;

    /// <summary>
    /// Fills the lookup tables the setters validate against. The keys are the exact sentences
    /// callers must pass, and the values are what UploadVideo sends.
    /// </summary>
    public YouTubeVideo()
    {
        // languages
        languages.Add("English", "EN");
        languages.Add("Spanish", "ES");
        languages.Add("Japanese", "JP");
        languages.Add("German", "DE");
        languages.Add("Chinese", "CN");
        languages.Add("French", "FR");
        // categories
        categories.Add("Autos & Vehicles", 2);
        categories.Add("Comedy", 23);
        categories.Add("Entertainment", 24);
        categories.Add("Film & Animation", 1);
        categories.Add("Gadgets & Games", 20);
        categories.Add("Howto & DIY", 26);
        categories.Add("Music", 10);
        categories.Add("News & Politics", 25);
        categories.Add("People & Blogs", 22);
        categories.Add("Pets & Animals", 15);
        categories.Add("Sports", 17);
        categories.Add("Travel & Places", 19);
        embedding_.Add("Yes, external sites may embed and play this video.", "Yes");
        embedding_.Add("No, external sites may NOT embed and play this video.", "No");
        ratings_.Add("Yes, allow this video to be rated by others.", "Yes");
        ratings_.Add("No, don't allow this video to be rated.", "No");
        // comments(video response)
        vidresp_.Add("Yes, allow video responses to be added automatically.", "Yes");
        vidresp_.Add("Yes, allow video responses after I approve them.", "Kinda");
        vidresp_.Add("No, don't allow allow video responses.", "No");
        // comments
        comments_.Add("Allow comments to be added automatically.", "Yes");
        comments_.Add("Yes, allow comments after I approve them. Friends can add automatically.", "Friends");
        comments_.Add("Yes, allow comments after I approve them.", "Kinda");
        comments_.Add("No, don't allow comments.", "No");
    }

    // return filepath;
    public override string ToString()
    {
        // Returns null if filepath was never set.
        return filepath;
    }

}

/// <summary>
/// Holds the logged-in session: its cookie container carries the login cookies into every later
/// request, so one instance must serve both Login and UploadVideo, in that order.
/// </summary>
public class YouTube
{
    // login and video upload
    public CookieContainer cookie = new CookieContainer();
    // video uploaded progress percents 
    public event EventHandler<UploadProgressEventArgs> VideoUploadProgress;

    // username
    public string username
    {
        // Empty until Login succeeds; a failed login leaves any earlier credentials in place.
        get { return _username; }
    }
    // password
    public string password
    {
        get { return _password; }
    }
    // username
    string _username = "";
    // password
    string _password = "";

    public class GetYoutubeUploadUrlException : Exception
    {
        public GetYoutubeUploadUrlException()
            : base("Couldn't fetch Youtube upload URL.")
        {
        }
    }
    public class GetYoutubeAddresserException : Exception
    {
        public GetYoutubeAddresserException()
            : base("Couldn't fetch Youtube addresser variable.")
        {
        }
    }

    public YouTube()
    {
        // Stops HttpWebRequest from sending Expect: 100-continue, so POST bodies go out without
        // waiting for an interim reply. ServicePointManager makes this setting process-wide.
        ServicePointManager.Expect100Continue = false;
    }

    /// <summary>
    /// Posts the login form and judges success purely by a 303 See Other reply. Any other success
    /// status returns false, while error statuses surface as a WebException from GetResponse.
    /// </summary>
    public bool Login(string username, string password)
    {
        StringDictionary loginForm = new StringDictionary();
        loginForm.Add("current_form", "loginForm");
        loginForm.Add("next", "/");
        loginForm.Add("username", username);
        loginForm.Add("password", password);
        loginForm.Add("action_login", "Log in");

        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Properties.Settings.Default.LoginUrl);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // Redirects must not be followed; otherwise the final page's status would replace the 303
        // and the check below could never pass. The session cookies from the login reply still
        // land in cookie.
        request.AllowAutoRedirect = false;
        request.CookieContainer = cookie;
        request.UserAgent = "TubeCast v1.2";
        request.Timeout = 5000;
        request.KeepAlive = false;

        // ContentLength must be the byte count of the encoded body, and it has to be set before
        // the request stream is opened.
        byte[] body = dict2post(loginForm);
        request.ContentLength = body.Length;
        Stream requestStream = request.GetRequestStream();
        requestStream.Write(body, 0, body.Length);
        requestStream.Close();

        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        // Closed at once: an open response holds one of the two connections to the host.
        HttpStatusCode status = response.StatusCode;
        response.Close();
        if (status == HttpStatusCode.SeeOther)
        {
            _username = username;
            _password = password;
            return true; // Login Success
        }
        return false; // Invalid Username or Password
    }

    public bool UploadVideo(YouTubeVideo video)
    {
        // The token is fetched first because it is one of the fields posted to obtain the upload
        // URL.
        string token = get_session_token();
        // An ArrayList of DictionaryEntry keeps the fields in insertion order, which becomes the
        // part order in the multipart bodies.
        ArrayList videoForm = new ArrayList();
        videoForm.Add(new DictionaryEntry("field_myvideo_title", video.title));
        videoForm.Add(new DictionaryEntry("field_myvideo_descr", video.description));
        videoForm.Add(new DictionaryEntry("field_myvideo_keywords", video.tags));
        // Unset choice settings pass null in the entries below; string.Format in the multipart
        // builder renders them as empty values.
        videoForm.Add(new DictionaryEntry("field_myvideo_categories", video.category_value.ToString()));
        videoForm.Add(new DictionaryEntry("field_privacy", video.privacy));
        videoForm.Add(new DictionaryEntry("language", video.language));
        videoForm.Add(new DictionaryEntry("allow_embedding", video.embedding_value));
        videoForm.Add(new DictionaryEntry("allow_ratings", video.ratings_value));
        videoForm.Add(new DictionaryEntry("allow_responses", video.vidresp_value));
        videoForm.Add(new DictionaryEntry("allow_comments", video.comments_value));
        videoForm.Add(new DictionaryEntry("session_token", token));
        videoForm.Add(new DictionaryEntry("MAX_FILE_SIZE", "104857600"));
        videoForm.Add(new DictionaryEntry("ignore_broadcast_settings", "0"));
        videoForm.Add(new DictionaryEntry("field_date_mon", "0"));
        videoForm.Add(new DictionaryEntry("field_date_day", "0"));
        videoForm.Add(new DictionaryEntry("field_date_yr", "0"));
        videoForm.Add(new DictionaryEntry("location", ""));
        videoForm.Add(new DictionaryEntry("action_upload", "Upload a video..."));

        // video uploader url and url_addresser
        string[] url_and_url_addresser = get_url_addresser(videoForm);
        string youtubeup_url = url_and_url_addresser[0];
        string url_addresser = url_and_url_addresser[1];

        // change videoform
        videoForm.Remove(new DictionaryEntry("action_upload", "Upload a video..."));
        videoForm.Add(new DictionaryEntry("addresser", url_addresser));
        videoForm.Add(new DictionaryEntry("allow_offweb", ""));
        videoForm.Add(new DictionaryEntry("field_command", "myvideo_submit"));

        // upload video
        HttpFileUpload http = new HttpFileUpload();
        // Combining copies the event's current handler list. Handlers added to VideoUploadProgress
        // after this line are not reported for this upload, and none are attached if it has no
        // subscribers yet.
        http.UploadProgress += VideoUploadProgress;
        HttpWebResponse response = http.UploadFile(youtubeup_url, "field_uploadfile", video.filepath, videoForm, cookie);
        // if uploaded successfully
        string html = HttpWebResponseBody(response);
        response.Close();
        Match matches = Regex.Match(html, "<h1>Video Upload - Upload Complete </h1>", RegexOptions.IgnoreCase);
        if (!matches.Success)
        {
            return false; // problem uploading.
        }
        return true;
    }

    /// <summary>
    /// Gets the youtube url_addresser.
    /// </summary>
    /// <returns>Returns string[] url = '0', 'url_addresser' = '1'</returns>
    string[] get_url_addresser(ArrayList videoForm)
    {
        // Posts the current form fields as multipart data to the upload page and scrapes two
        // values from the reply: the form's action URL and the hidden addresser value. If either
        // is missing, its own exception is raised.
        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Properties.Settings.Default.UploadUrl);
        request.Method = "POST";
        request.CookieContainer = cookie;
        request.UserAgent = "TubeCast v1.2";
        request.Timeout = 5000;
        request.KeepAlive = false;
        // * Important parts to YouTube
        // \r\n mut be the paragraph signature
        string paragraph = "\r\n";
        // youtube boundary each time on page request
        string boundary = System.Guid.NewGuid().ToString().Replace("-", "");
        // The boundary is a GUID with its dashes removed (32 hex characters), new for each
        // request, so it is unlikely to appear inside any field value.
        request.ContentType = "multipart/form-data; boundary=" + boundary;
        string postData = "";
        foreach (DictionaryEntry Item in videoForm)
        {
            // Each field becomes "--boundary", CRLF, the Content-Disposition line, a blank line,
            // the value and CRLF; e.g. title "Hi" gives --b\r\nContent-Disposition: form-data;
            // name="field_myvideo_title"\r\n\r\nHi\r\n.
            postData += "--" + boundary + paragraph;
            postData += string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}{2}{1}", Item.Key, paragraph, Item.Value);
        }
        // The closing delimiter adds a CRLF before "--boundary--", so an empty line follows the
        // last value and then the terminator ends the body.
        postData += string.Format("{1}--{0}--{1}", boundary, paragraph);

        // ContentLength counts UTF-8 bytes, so non-ASCII titles or descriptions are measured by
        // their encoded length.
        byte[] body = str2bytes(postData);
        request.ContentLength = body.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
        // This response is closed by HttpWebResponseBody once its body is read.
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();

        string html = HttpWebResponseBody(response);
        Match matches = Regex.Match(html, "action=\"(.*)\" name=\"theForm\"", RegexOptions.IgnoreCase);
        if (!matches.Success)
        {
            throw new GetYoutubeUploadUrlException(); // Couldn't find youtube upload url
        }
        // Group 1 holds the text between action=" and the quote before name="theForm".
        string youtubeup_url = matches.Groups[1].Value;

        matches = Regex.Match(html, "<input type=\"hidden\" name=\"addresser\" value=\"(.*)\">", RegexOptions.IgnoreCase);
        if (!matches.Success)
        {
            throw new GetYoutubeAddresserException(); // Could't find addreser value
            // (maybe if user gets redirected to the email validation page?)
        }
        string url_addresser = matches.Groups[1].Value;
        return new string[] { youtubeup_url, url_addresser };
    }

    /// <summary>
    /// Fetches the upload page with the session cookies and captures the quoted text after token =
    /// in its script. If the pattern is absent, no exception is raised and the unmatched group's
    /// Value is returned instead.
    /// </summary>
    string get_session_token()
    {
        HttpWebRequest getToken = (HttpWebRequest)HttpWebRequest.Create(Properties.Settings.Default.UploadUrl);
        getToken.Method = "GET";
        getToken.CookieContainer = cookie;
        getToken.UserAgent = "TubeCast v1.2";
        getToken.Timeout = 5000;
        getToken.KeepAlive = false;
        HttpWebResponse response = (HttpWebResponse)getToken.GetResponse();
        // get body contents
        string html = HttpWebResponseBody(response);
        Match matches = Regex.Match(html, "token = \"(.*)\";", RegexOptions.IgnoreCase);
        return matches.Groups[1].Value;
    }

    /// <summary>
    /// Reads the entire body and then closes the response, so callers cannot read from it again
    /// afterwards.
    /// </summary>
    string HttpWebResponseBody(HttpWebResponse res)
    {
        string html = "";
        using (Stream stream = res.GetResponseStream())
        {
            html = Stream2String(stream);
        }
        res.Close();
        return html;
    }
    string Stream2String(Stream input)
    {
        // Reads in 4096-byte chunks and decodes only the read count each time, so stale bytes from
        // a longer earlier read are never appended. Each chunk is decoded on its own with ASCII.
        int count = 4096;
        byte[] bytes = new byte[count];
        string str = "";
        int read;
        while ((read = input.Read(bytes, 0, count)) != 0)
        {
            str += bytes2str(bytes, read);
        }
        return str;
    }

    #region Conversion Functions

    /// <summary>
    /// Converts a dictionary object into a byte array.
    /// </summary>
    /// <param name="formFields">Dictated object</param>
    /// <returns>Converted byte array</returns>
    private byte[] dict2post(StringDictionary formFields)
    {
        // Builds key=value& pairs with both sides percent-escaped; e.g. username "a b" becomes
        // username=a%20b&. The trailing & and the CRLF appended below are part of the sent body,
        // and the pair order follows the StringDictionary's internal hashing rather than the order
        // of the Add calls.
        string str = "";
        foreach (DictionaryEntry Item in formFields)
        {
            str += string.Format("{0}={1}&",
                Uri.EscapeDataString(Convert.ToString(Item.Key)),
                Uri.EscapeDataString(Convert.ToString(Item.Value)));
        }
        str += "\r\n";
        return str2bytes(str);
    }

    private byte[] str2bytes(string Input)
    {
        // Used for both request bodies, so every ContentLength reflects UTF-8 byte counts.
        return Encoding.UTF8.GetBytes(Input);
    }

    private string bytes2str(byte[] Input, int count)
    {
        // Decodes only the first count bytes of the buffer.
        return Encoding.ASCII.GetString(Input, 0, count);
    }
    #endregion
}
}
