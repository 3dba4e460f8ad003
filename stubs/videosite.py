#!/usr/bin/env python3
"""Stand-in for the video site that DownloadYouTube talks to, which can't be reached here.

python3 stubs/videosite.py FOLDER PORT serves the videos in FOLDER on 127.0.0.1:PORT. A file
ID.QUALITY.EXT (abc123.hd720.mp4, abc123.medium.flv) is one stream of video ID.
/get_video_info?video_id=ID answers url-encoded: status=ok with url_encoded_fmt_stream_map, the
comma-separated streams, each url-encoded with quality, type and url; or status=fail with a
reason when ID has no stream. Each stream's url serves its file."""
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlencode, urlparse

folder, port = sys.argv[1], int(sys.argv[2])
TYPES = {'flv': 'video/x-flv'}


class Site(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path == '/get_video_info':
            self.info(parse_qs(url.query).get('video_id', [''])[0])
        elif url.path.startswith('/videos/') and os.path.isfile(self.video(url.path[8:])):
            with open(self.video(url.path[8:]), 'rb') as f:
                self.answer(f.read(), 'application/octet-stream')
        else:
            self.send_error(404)

    def video(self, name):
        return os.path.join(folder, os.path.basename(name))

    def info(self, video_id):
        streams = []
        for name in sorted(os.listdir(folder)):
            parts = name.split('.')
            if len(parts) == 3 and parts[0] == video_id:
                streams.append(urlencode({
                    'quality': parts[1],
                    'type': TYPES.get(parts[2], 'video/' + parts[2]),
                    'url': 'http://%s/videos/%s' % (self.headers['Host'], quote(name))}))
        if streams:
            answer = {'status': 'ok', 'url_encoded_fmt_stream_map': ','.join(streams)}
        else:
            answer = {'status': 'fail', 'reason': 'This video is unavailable.'}
        self.answer(urlencode(answer).encode(), 'application/x-www-form-urlencoded')

    def answer(self, body, content_type):
        self.send_response(200)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', port), Site).serve_forever()
